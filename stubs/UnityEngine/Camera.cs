// Stand-in for Unity's Camera and Screen: maps screen pixels to world rays and back through the
// camera transform, orthographic or perspective; nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1000;
        public static int height { get; set; } = 1000;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Live<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private float Aspect => Screen.width / (float)Screen.height;
        private float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Screen (0,0) is the bottom-left corner; the view spans -1..1 across the screen each way.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
            {
                Vector3 offset = new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, 0f);
                return new Ray(transform.position + rot * offset, rot * Vector3.forward);
            }
            Vector3 dir = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
            return new Ray(transform.position, (rot * dir).normalized);
        }

        // z is the distance in front of the camera along its view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : local.z * TanHalfFov;
            float nx = local.x / (halfH * Aspect), ny = local.y / halfH;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
