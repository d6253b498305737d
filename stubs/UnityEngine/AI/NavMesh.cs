// Stand-in for Unity's navigation (UnityEngine.AI): NavMesh made of walkable rectangles the host
// declares, NavMeshAgent walking straight lines between them and OffMeshLink joining them.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private struct Area
        {
            public float minX, minZ, maxX, maxZ, height;
        }

        private static readonly List<Area> _areas = new List<Area>();

        // Host call: a walkable rectangle over x/z at the given height.
        public static void AddArea(float minX, float minZ, float maxX, float maxZ, float height)
        {
            _areas.Add(new Area { minX = minX, minZ = minZ, maxX = maxX, maxZ = maxZ, height = height });
        }

        internal static void ClearAreas() => _areas.Clear();

        /// <summary>
        /// areaMask is ignored and every rectangle counts; Unity only considers areas included in
        /// the mask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            int area = Nearest(sourcePosition, out Vector3 point);
            if (area < 0 || Vector3.Distance(sourcePosition, point) > maxDistance) return false;
            hit.position = point;
            return true;
        }

        // Index of the rectangle nearest to p (-1 when there is none) and the nearest point on it.
        internal static int Nearest(Vector3 p, out Vector3 point)
        {
            int best = -1;
            point = p;
            float bestDist = float.PositiveInfinity;
            for (int i = 0; i < _areas.Count; i++)
            {
                Area a = _areas[i];
                Vector3 q = new Vector3(Mathf.Clamp(p.x, a.minX, a.maxX), a.height, Mathf.Clamp(p.z, a.minZ, a.maxZ));
                float d = (q - p).sqrMagnitude;
                if (d < bestDist) { best = i; bestDist = d; point = q; }
            }
            return best;
        }

        internal static Vector3 ClampInto(int area, Vector3 p)
        {
            Area a = _areas[area];
            return new Vector3(Mathf.Clamp(p.x, a.minX, a.maxX), a.height, Mathf.Clamp(p.z, a.minZ, a.maxZ));
        }

        // A grid of vertices one metre apart over each rectangle (edges included), two triangles a cell.
        public static NavMeshTriangulation CalculateTriangulation()
        {
            var vertices = new List<Vector3>();
            var indices = new List<int>();
            foreach (Area a in _areas)
            {
                int cols = Mathf.Max(0, Mathf.CeilToInt(a.maxX - a.minX - 1e-4f));
                int rows = Mathf.Max(0, Mathf.CeilToInt(a.maxZ - a.minZ - 1e-4f));
                int first = vertices.Count;
                for (int j = 0; j <= rows; j++)
                    for (int i = 0; i <= cols; i++)
                        vertices.Add(new Vector3(Mathf.Min(a.minX + i, a.maxX), a.height, Mathf.Min(a.minZ + j, a.maxZ)));
                for (int j = 0; j < rows; j++)
                    for (int i = 0; i < cols; i++)
                    {
                        int v = first + j * (cols + 1) + i, up = v + cols + 1;
                        indices.AddRange(new[] { v, up, v + 1, v + 1, up, up + 1 });
                    }
            }
            return new NavMeshTriangulation { vertices = vertices.ToArray(), indices = indices.ToArray() };
        }
    }

    public class OffMeshLink : Component
    {
        public Transform startTransform;
        public Transform endTransform;
    }

    public struct OffMeshLinkData
    {
        public OffMeshLink offMeshLink { get; internal set; }
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }

    public class NavMeshAgent : Behaviour
    {
        // One straight stretch of the path; when link is set, the target is that link's near end.
        private struct Leg
        {
            public Vector3 target;
            public OffMeshLink link;
            public Vector3 linkEnd;
        }

        public float speed = 3.5f;
        /// <summary>
        /// Never read here, so agents walk to the exact destination; Unity's agent stops within
        /// this distance.
        /// </summary>
        public float stoppingDistance;
        public float baseOffset;
        /// <summary>
        /// When this is true, the agent here jumps to the link's far end in the same frame; Unity's
        /// agent moves across the link over time.
        /// </summary>
        public bool autoTraverseOffMeshLink = true;
        public bool isStopped;

        private bool _placed;
        private Vector3 _navPosition, _destination;
        private Leg[] _path = new Leg[0]; // replaced, never changed in place, so clones do not share it
        private int _next;
        private bool _onLink;
        private OffMeshLinkData _linkData;

        private const float Large = 1e6f;

        public Vector3 destination
        {
            get { Place(); return _destination; }
            set => SetDestination(value);
        }

        public bool isOnOffMeshLink => _onLink;
        public OffMeshLinkData currentOffMeshLinkData => _onLink ? _linkData : default;
        private bool HasPath => _next < _path.Length;

        public float remainingDistance
        {
            get
            {
                if (!HasPath && !_onLink) return 0f;
                Vector3 p = _navPosition;
                float sum = 0f;
                if (_onLink) { sum += Vector3.Distance(p, _linkData.endPos); p = _linkData.endPos; }
                for (int i = _next; i < _path.Length; i++)
                {
                    sum += Vector3.Distance(p, _path[i].target);
                    p = _path[i].target;
                    if (_path[i].link != null) { sum += Vector3.Distance(p, _path[i].linkEnd); p = _path[i].linkEnd; }
                }
                return sum;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!HasPath || isStopped || _onLink) return Vector3.zero;
                Vector3 toward = _path[_next].target - _navPosition;
                return toward.sqrMagnitude < 1e-12f ? Vector3.zero : toward.normalized * speed;
            }
        }

        // Takes the navmesh position from the transform the first time, and again after the game
        // moved the transform itself (not while on a link, where the game drives it).
        private bool Place()
        {
            if (_onLink) return true;
            Vector3 feet = transform.position - Vector3.up * baseOffset;
            if (_placed && (feet - _navPosition).sqrMagnitude < 1e-8f) return true;
            if (NavMesh.Nearest(feet, out Vector3 point) < 0) return false;
            if (!_placed) _destination = point;
            _navPosition = point;
            _placed = true;
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Place() || !NavMesh.SamplePosition(target, out NavMeshHit hit, Large, NavMesh.AllAreas)) return false;
            _destination = hit.position;
            if (!_onLink) PlanFrom(_navPosition);
            return true;
        }

        // Straight when both ends share a rectangle; otherwise by a link from this rectangle to the
        // destination's, or to the nearest point of this rectangle when no link joins them.
        private void PlanFrom(Vector3 from)
        {
            int here = NavMesh.Nearest(from, out _), there = NavMesh.Nearest(_destination, out _);
            _next = 0;
            if (here == there)
            {
                bool arrived = (from - _destination).sqrMagnitude < 1e-8f;
                _path = arrived ? new Leg[0] : new[] { new Leg { target = _destination } };
                return;
            }
            foreach (var link in Engine.Live<OffMeshLink>())
            {
                if (link.startTransform == null || link.endTransform == null) continue;
                int a = NavMesh.Nearest(link.startTransform.position, out Vector3 start);
                int b = NavMesh.Nearest(link.endTransform.position, out Vector3 end);
                if (b == here && a == there) { (a, b) = (b, a); (start, end) = (end, start); }
                if (a != here || b != there) continue;
                _path = new[] { new Leg { target = start, link = link, linkEnd = end }, new Leg { target = _destination } };
                return;
            }
            _destination = NavMesh.ClampInto(here, _destination);
            _path = new[] { new Leg { target = _destination } };
        }

        /// <summary>
        /// Returns true even with no rectangles declared, keeping the given position as is; Unity
        /// returns false when it cannot place the agent on the navmesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            NavMesh.Nearest(newPosition, out Vector3 point);
            _navPosition = _destination = point;
            _placed = true;
            _onLink = false;
            _path = new Leg[0];
            _next = 0;
            transform.position = _navPosition + Vector3.up * baseOffset;
            return true;
        }

        public void CompleteOffMeshLink()
        {
            if (!_onLink) return;
            _onLink = false;
            _navPosition = _linkData.endPos;
            transform.position = _navPosition + Vector3.up * baseOffset;
            PlanFrom(_navPosition);
        }

        // Called by the engine each frame after Update.
        internal static void UpdateAgents()
        {
            foreach (var agent in Engine.Live<NavMeshAgent>())
                if (agent.enabled) agent.Walk(Time.deltaTime);
        }

        /// <summary>
        /// Moves at full speed at once and leaves rotation alone; Unity's agent accelerates, slows
        /// near the end and by default turns the object toward its motion.
        /// </summary>
        private void Walk(float dt)
        {
            if (!HasPath || isStopped || _onLink || !Place()) return;
            float step = speed * dt;
            while (HasPath)
            {
                Leg leg = _path[_next];
                float d = Vector3.Distance(_navPosition, leg.target);
                if (d > step)
                {
                    _navPosition += (leg.target - _navPosition) * (step / d);
                    break;
                }
                step -= d;
                _navPosition = leg.target;
                _next++;
                if (leg.link == null) continue;
                if (autoTraverseOffMeshLink)
                {
                    _navPosition = leg.linkEnd;
                    continue;
                }
                _onLink = true;
                _linkData = new OffMeshLinkData { offMeshLink = leg.link, startPos = leg.target, endPos = leg.linkEnd };
                break;
            }
            transform.position = _navPosition + Vector3.up * baseOffset;
        }
    }
}
