// Stand-in for Unity UI (Button, Slider, Image), UnityEvent/UnityAction and CanvasGroup: nothing is
// drawn; they keep the values and listeners the game sets. The host presses a button with
// button.onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        public float minValue
        {
            get => _minValue;
            set { _minValue = value; this.value = _value; }
        }

        public float maxValue
        {
            get => _maxValue;
            set { _maxValue = value; this.value = _value; }
        }

        public float value
        {
            get => _value;
            // Setting the value fires no onValueChanged event here, unlike Unity's Slider, which
            // notifies its listeners.
            set => _value = System.Math.Clamp(value, _minValue, System.Math.Max(_minValue, _maxValue));
        }

        public float normalizedValue => _maxValue > _minValue ? (_value - _minValue) / (_maxValue - _minValue) : 0f;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
