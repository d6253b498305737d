// Stand-in for Unity's Input System: InputAction with its callback phases, fed by the host through
// InputHost, which sets controls by their binding path (e.g. "<Mouse>/leftButton").
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputAction
    {
        internal static readonly List<InputAction> All = new List<InputAction>();

        private readonly InputActionType _type;
        private readonly string _binding;
        private bool _inProgress;
        private double _startTime;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public bool enabled { get; private set; }

        /// <summary>
        /// The name, interactions, processors and expectedControlType arguments are ignored here;
        /// the Input System keeps the name and applies interactions and processors.
        /// </summary>
        public InputAction(string name = null, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            _type = type;
            _binding = binding;
            All.Add(this);
        }

        public void Enable() => enabled = true;

        /// <summary>
        /// Only clears the in-progress flag, firing no canceled callback; the Input System's
        /// Disable cancels an action in progress and so calls canceled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            _inProgress = false;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return enabled ? Convert<TValue>(InputHost.Value(_binding)) : default;
        }

        private static TValue Convert<TValue>(Vector2 value) where TValue : struct
        {
            if (typeof(TValue) == typeof(float)) return (TValue)(object)value.x;
            return (TValue)(object)value;
        }

        private static bool Actuated(Vector2 value) => value.x != 0f || value.y != 0f;

        // A control this action is bound to changed to value.
        internal void OnControl(string path, Vector2 value)
        {
            if (!enabled || path != _binding) return;
            double now = Time.realtimeSinceStartup;
            if (Actuated(value))
            {
                if (_inProgress && _type == InputActionType.Button) return;
                if (!_inProgress)
                {
                    _inProgress = true;
                    _startTime = now;
                    Fire(started, value, now);
                }
                Fire(performed, value, now);
            }
            else if (_inProgress)
            {
                _inProgress = false;
                Fire(canceled, value, now);
            }
        }

        private void Fire(Action<CallbackContext> callback, Vector2 value, double now)
        {
            callback?.Invoke(new CallbackContext(value, _startTime, now));
        }

        public struct CallbackContext
        {
            private readonly Vector2 _value;

            public double startTime { get; }
            public double time { get; }

            internal CallbackContext(Vector2 value, double startTime, double time)
            {
                _value = value;
                this.startTime = startTime;
                this.time = time;
            }

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(_value);

            /// <summary>
            /// Any nonzero value counts as pressed here; the Input System compares the magnitude
            /// against the button press point, 0.5 by default.
            /// </summary>
            public bool ReadValueAsButton() => Actuated(_value);
        }
    }

    // Host side: device input by control path. A button is 1 while pressed; a value control holds
    // a Vector2 (a float control uses x).
    public static class InputHost
    {
        private static readonly Dictionary<string, Vector2> _values = new Dictionary<string, Vector2>();

        public static void Press(string path) => SetValue(path, new Vector2(1f, 0f));

        public static void Release(string path) => SetValue(path, new Vector2(0f, 0f));

        public static void SetValue(string path, Vector2 value)
        {
            Vector2 old = Value(path);
            if (old.x == value.x && old.y == value.y) return;
            _values[path] = value;
            foreach (var action in InputAction.All.ToArray()) action.OnControl(path, value);
        }

        internal static Vector2 Value(string path)
        {
            return path != null && _values.TryGetValue(path, out Vector2 value) ? value : new Vector2(0f, 0f);
        }

        internal static void ResetState()
        {
            _values.Clear();
            InputAction.All.Clear();
        }
    }
}
