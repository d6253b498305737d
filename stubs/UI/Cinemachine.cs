// Stand-in for Cinemachine's virtual camera: it keeps its priority and lens settings for the host;
// it does not move the main camera.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
    }
}
