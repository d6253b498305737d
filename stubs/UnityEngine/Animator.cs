// Stand-in for Unity's Animator, StateMachineBehaviour and AnimatorStateInfo. Instead of animation
// assets the host builds a plain AnimatorController: one layer of named states entered by a trigger
// or a bool, with their behaviours and animation events (a method name sent at a time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Host side. A trigger state is left by its exitTrigger or, without one and not looping, after
    // its length; a bool state is left when its bool turns false. Leaving goes to the first state
    // whose bool is still true, else to the default state.
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string enterTrigger, enterBool, exitTrigger;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public (float time, string method)[] events = new (float, string)[0];
    }

    public class AnimatorController
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public string defaultState; // a state name; null means the first state
    }

    public class Animator : Behaviour
    {
        public AnimatorController controller;

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private readonly List<int> _boolsTurnedOn = new List<int>();
        private AnimatorController _seen;
        private AnimatorState _state;
        private float _time;

        // Host: the name of the state the animator is in (null before its first update).
        public string stateName => _state?.name;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value)
        {
            if (value && !Bool(id)) _boolsTurnedOn.Add(id);
            _bools[id] = value;
        }

        public bool GetBool(string name) => Bool(StringToHash(name));

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public void SetFloat(int id, float value) => _floats[id] = value;

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = Float(id);
            float step = dampTime > 0f ? Math.Min(1f, deltaTime / dampTime) : 1f;
            _floats[id] = current + (value - current) * step;
        }

        public float GetFloat(string name) => Float(StringToHash(name));

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id) => _triggers.Add(id);

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = new List<T>();
            if (controller != null)
                foreach (var state in controller.states)
                    foreach (var behaviour in state.behaviours)
                        if (behaviour is T match && !found.Contains(match)) found.Add(match);
            return found.ToArray();
        }

        // Per-frame hook: transitions, state time, animation events and behaviour updates.
        internal static void UpdateAnimators()
        {
            foreach (var animator in Engine.Live<Animator>())
                if (animator.enabled) animator.Step(Time.deltaTime);
        }

        private bool Bool(int id) => _bools.TryGetValue(id, out bool value) && value;

        private float Float(int id) => _floats.TryGetValue(id, out float value) ? value : 0f;

        private bool Bool(string name) => name != null && Bool(StringToHash(name));

        private void Step(float deltaTime)
        {
            bool entered = false;
            if (controller != _seen)
            {
                _seen = controller;
                Switch(Rest());
                entered = true;
            }
            if (_state == null) return;

            AnimatorState next = Next();
            _boolsTurnedOn.Clear();
            if (next != null)
            {
                Switch(next);
                entered = true;
            }

            AnimatorState state = _state;
            float from = _time;
            _time += deltaTime;
            bool ends = state.enterTrigger != null && state.exitTrigger == null && !state.loop && _time >= state.length;
            float to = ends ? float.PositiveInfinity : _time;
            foreach (var animationEvent in state.events)
                for (int n = Passed(state, animationEvent.time, to) - Passed(state, animationEvent.time, from); n > 0; n--)
                    Engine.SendMessage(gameObject, animationEvent.method);

            if (ends)
                Switch(Rest());
            else if (!entered)
                foreach (var behaviour in state.behaviours)
                    if (behaviour != null) behaviour.OnStateUpdate(this, Info(), 0);
        }

        // How many times an event at this time has come before time t in the state.
        private static int Passed(AnimatorState state, float eventTime, float t)
        {
            if (t <= eventTime) return 0;
            return state.loop && state.length > 0f ? (int)Math.Ceiling((t - eventTime) / state.length) : 1;
        }

        // One transition per update: the current state's exit trigger, a state's enter trigger, a
        // bool turned true since the last update (newest first), or the current bool turned false.
        private AnimatorState Next()
        {
            if (_state.exitTrigger != null && _triggers.Remove(StringToHash(_state.exitTrigger))) return Rest();
            foreach (var state in controller.states)
                if (state.enterTrigger != null && _triggers.Remove(StringToHash(state.enterTrigger))) return state;
            for (int i = _boolsTurnedOn.Count - 1; i >= 0; i--)
                foreach (var state in controller.states)
                    if (state != _state && state.enterBool != null && StringToHash(state.enterBool) == _boolsTurnedOn[i]
                        && Bool(_boolsTurnedOn[i]))
                        return state;
            if (_state.enterBool != null && !Bool(_state.enterBool)) return Rest();
            return null;
        }

        private AnimatorState Rest()
        {
            if (controller == null || controller.states.Count == 0) return null;
            foreach (var state in controller.states)
                if (Bool(state.enterBool)) return state;
            foreach (var state in controller.states)
                if (state.name == controller.defaultState) return state;
            return controller.states[0];
        }

        private void Switch(AnimatorState next)
        {
            if (_state != null)
                foreach (var behaviour in _state.behaviours)
                    if (behaviour != null) behaviour.OnStateExit(this, Info(), 0);
            _state = next;
            _time = 0f;
            if (next != null)
                foreach (var behaviour in next.behaviours)
                    if (behaviour != null) behaviour.OnStateEnter(this, Info(), 0);
        }

        private AnimatorStateInfo Info() => new AnimatorStateInfo
        {
            length = _state.length,
            normalizedTime = _state.length > 0f ? _time / _state.length : 0f
        };
    }
}
