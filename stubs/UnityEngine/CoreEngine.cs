// Stand-in for Unity's player loop (UnityEngine): the host-driven frame loop that sends the scripts
// their messages, runs coroutines, simulates time, clones and destroys objects and loads scenes.
// `Engine` is the host's side: the example and the tests call it to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Keeps the frame's scaled time even inside FixedUpdate, unlike Unity, where Time.time
        /// there gives the fixed time.
        /// </summary>
        public static float time => (float)Engine._time;
        /// <summary>
        /// Advances only by the dt passed to Engine.Frame, unlike Unity, where it follows the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine._realtime;
    }

    public static class Engine
    {
        internal static double _time, _realtime, _fixedAccumulator;
        internal static int _frame;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static List<GameObject> _built;
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static (string name, AsyncOperation operation)? _pendingLoad;

        internal static bool Building => _built != null;
        internal static string ActiveScene { get; private set; }

        /// <summary>Set by Application.Quit: the host loop ends.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---- host calls ----

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            _frame++;
            float scaled = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = scaled;
            _time += scaled;
            _realtime += dt;

            foreach (var c in Live<Component>())
            {
                if (c._started || !c._awoken || !IsEnabled(c) || !c.gameObject.IsLive) continue;
                c._started = true;
                Send(c, "Start");
            }

            _fixedAccumulator += scaled;
            // Runs as many fixed steps as the accumulated time holds, with no cap, unlike Unity,
            // which limits one frame's catch-up by Time.maximumDeltaTime.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.ProcessContacts();
            }
            Time.deltaTime = scaled;

            Broadcast("Update");
            NavMeshAgent.UpdateAgents();
            RunCoroutines();
            Animator.UpdateAnimators();
            Broadcast("LateUpdate");
            LeanTween.UpdateTweens();

            var doomed = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (var obj in doomed) DestroyNow(obj);

            if (_pendingLoad.HasValue)
            {
                var (scene, operation) = _pendingLoad.Value;
                _pendingLoad = null;
                LoadNow(scene);
                operation.isDone = true;
            }
        }

        /// <summary>Runs frames of dt seconds until the given seconds have passed or the game quits.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Round(seconds / dt);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(dt);
        }

        /// <summary>Turns an object (and its children) into an asset: out of the scene, no messages.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var g in Tree(go))
            {
                g._isPrefab = true;
                _objects.Remove(g);
                _built?.Remove(g);
            }
            return go;
        }

        public static void SendFocus(bool hasFocus) => SendToAll("OnApplicationFocus", hasFocus);
        public static void SendPause(bool paused) => SendToAll("OnApplicationPause", paused);

        /// <summary>Destroys everything and forgets all state, for the next test.</summary>
        public static void Reset()
        {
            DestroyNow(_objects.FindAll(go => go.transform.parent == null));
            _objects.Clear();
            _coroutines.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            _pendingLoad = null;
            ActiveScene = null;
            _time = _realtime = _fixedAccumulator = 0;
            _frame = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            PlayerPrefs._values.Clear();
            Physics.ResetState();
            InputHost.ResetState();
            LeanTween.ResetState();
        }

        // ---- scenes ----

        internal static void LoadNow(string name)
        {
            if (!_scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            DestroyNow(_objects.FindAll(go => go.transform.parent == null && !go._keepOnLoad
                && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave));
            _toDestroy.RemoveAll(o => o == null);

            NavMesh.ClearAreas();
            _built = new List<GameObject>();
            ActiveScene = name;
            var built = _built;
            try { build(); }
            finally { _built = null; }
            foreach (var go in built)
                foreach (var c in go._components.ToArray())
                    if (!c._awoken && !c._destroyed && go.IsLive) Awaken(c);
        }

        internal static AsyncOperation LoadLater(string name)
        {
            var operation = new AsyncOperation();
            _pendingLoad = (name, operation);
            return operation;
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            _built?.Add(go);
        }

        /// <summary>The object and all its descendants, parents first.</summary>
        internal static List<GameObject> Tree(GameObject root)
        {
            var result = new List<GameObject> { root };
            for (int i = 0; i < result.Count; i++)
                foreach (var child in result[i].transform._children) result.Add(child.gameObject);
            return result;
        }

        /// <summary>Every component assignable to T on active scene objects, as a snapshot.</summary>
        internal static IEnumerable<T> Live<T>()
        {
            var result = new List<T>();
            foreach (var go in _objects.ToArray())
                if (go.IsLive)
                    foreach (var c in go._components)
                        if (!c._destroyed && c is T t) result.Add(t);
            return result;
        }

        internal static void ActivationChanged(GameObject go, bool nowLive)
        {
            if (Building) return;
            foreach (var c in go._components.ToArray())
            {
                if (c._destroyed) continue;
                if (nowLive)
                {
                    if (go.IsLive) Awaken(c);
                }
                else
                {
                    if (c._awoken && IsEnabled(c)) Send(c, "OnDisable");
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        /// <summary>Awake on the first activation, then OnEnable when enabled.</summary>
        internal static void Awaken(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (IsEnabled(c) && !c._destroyed && c.gameObject.IsLive) Send(c, "OnEnable");
        }

        private static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is ScriptableObject asset)
            {
                var copy = asset.ShallowCopy();
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = CloneTree(sourceRoot, map, made);
            root.name = sourceRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;

            foreach (var cloned in map.Values)
                if (cloned is Component component && !(component is Transform))
                    for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (field.GetValue(component) is Object reference && map.TryGetValue(reference, out var replacement))
                                field.SetValue(component, replacement);

            if (!Building)
                foreach (var go in made)
                    foreach (var c in go._components.ToArray())
                        if (!c._awoken && !c._destroyed && go.IsLive) Awaken(c);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(source.name) { tag = source.tag, _activeSelf = source._activeSelf };
            if (source.transform is RectTransform rect)
            {
                var newRect = go.AddComponent<RectTransform>();
                newRect.sizeDelta = rect.sizeDelta;
                newRect.anchoredPosition = rect.anchoredPosition;
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            made.Add(go);
            foreach (var c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)c.ShallowCopy();
                copy._gameObject = go;
                copy._awoken = copy._started = false;
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform._children.ToArray())
                CloneTree(child.gameObject, map, made).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject || obj is Component) _toDestroy.Add(obj);
            else obj._destroyed = true;
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyNow(new List<GameObject> { go });
            else if (obj is Component c && !(c is Transform) && !c._destroyed)
            {
                if (c._awoken && IsEnabled(c) && c.gameObject.IsLive) Send(c, "OnDisable");
                if (c._awoken) Send(c, "OnDestroy");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else if (obj != null && !(obj is Component)) obj._destroyed = true;
        }

        /// <summary>OnDisable for all, then OnDestroy for all, and only then are they gone, so
        /// handlers can still reach each other.</summary>
        private static void DestroyNow(List<GameObject> roots)
        {
            var all = new List<GameObject>();
            foreach (var root in roots)
                if (!root._destroyed) all.AddRange(Tree(root));
            foreach (var go in all)
                foreach (var c in go._components.ToArray())
                    if (c._awoken && IsEnabled(c) && go.IsLive && !c._destroyed) Send(c, "OnDisable");
            foreach (var go in all)
                foreach (var c in go._components.ToArray())
                    if (c._awoken && !c._destroyed) Send(c, "OnDestroy");
            foreach (var go in all)
            {
                foreach (var c in go._components) c._destroyed = true;
                go._destroyed = true;
                _objects.Remove(go);
            }
            foreach (var root in roots)
                if (root.transform.parent != null && !root.transform.parent.gameObject._destroyed)
                    root.transform.parent._children.Remove(root.transform);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
            return _methods[(type, name)] = found;
        }

        internal static void Send(Component c, string method, params object[] args)
        {
            var m = FindMethod(c.GetType(), method);
            if (m == null) return;
            var parameters = m.GetParameters();
            if (parameters.Length != 0 && parameters.Length != args.Length) return;
            try
            {
                m.Invoke(c, parameters.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        internal static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>Calls the method on every component of go that declares it.</summary>
        internal static void SendMessage(GameObject go, string method, params object[] args)
        {
            foreach (var c in go._components.ToArray())
                if (!c._destroyed) Send(c, method, args);
        }

        private static void SendToAll(string method, params object[] args)
        {
            foreach (var c in Live<Component>())
                if (c._awoken && !c._destroyed) Send(c, method, args);
        }

        private static void Broadcast(string method)
        {
            foreach (var c in Live<Component>())
                if (c._started && !c._destroyed && IsEnabled(c) && c.gameObject.IsLive) Send(c, method);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _routine = routine };
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines)
                if (ReferenceEquals(co._owner, owner)) co._stopped = true;
        }

        private static void Step(Coroutine co)
        {
            co._lastStepFrame = _frame;
            bool more;
            try { more = co._routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more)
            {
                co._stopped = true;
                return;
            }
            co._realtime = co._routine.Current is WaitForSecondsRealtime;
            switch (co._routine.Current)
            {
                case WaitForSeconds wait: co._resumeAt = _time + wait._seconds; break;
                case WaitForSecondsRealtime wait: co._resumeAt = _realtime + wait._seconds; break;
                default: co._resumeAt = 0; break;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._stopped || co._lastStepFrame == _frame) continue;
                if (co._owner == null || !co._owner.gameObject.IsLive)
                {
                    co._stopped = true;
                    continue;
                }
                if ((co._realtime ? _realtime : _time) + 1e-9 < co._resumeAt) continue;
                Step(co);
            }
            _coroutines.RemoveAll(co => co._stopped);
        }
    }
}
