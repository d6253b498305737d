// Stand-in for Unity's AnimationCurve (with Keyframe) and Gradient (with its colour and alpha
// keys): both interpolate linearly between keys and hold the first or last key outside them.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set { _keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(_keys, (p, q) => p.time.CompareTo(q.time)); }
        }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0f;
            int i = KeySearch.Segment(Array.ConvertAll(_keys, k => k.time), time, out float t);
            // The value between two keys is a straight-line blend, because keys here have no
            // tangents. Unity's curve follows each key's tangents, so the value between keys can
            // differ.
            return Mathf.Lerp(_keys[i].value, _keys[Math.Min(i + 1, _keys.Length - 1)].value, t);
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        private GradientColorKey[] _colorKeys = new GradientColorKey[0];
        private GradientAlphaKey[] _alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            _colorKeys = (GradientColorKey[])colorKeys.Clone();
            _alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(_colorKeys, (p, q) => p.time.CompareTo(q.time));
            Array.Sort(_alphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (_colorKeys.Length > 0)
            {
                int i = KeySearch.Segment(Array.ConvertAll(_colorKeys, k => k.time), time, out float t);
                c = Color.Lerp(_colorKeys[i].color, _colorKeys[Math.Min(i + 1, _colorKeys.Length - 1)].color, t);
            }
            c.a = 1f;
            if (_alphaKeys.Length > 0)
            {
                int i = KeySearch.Segment(Array.ConvertAll(_alphaKeys, k => k.time), time, out float t);
                c.a = Mathf.Lerp(_alphaKeys[i].alpha, _alphaKeys[Math.Min(i + 1, _alphaKeys.Length - 1)].alpha, t);
            }
            return c;
        }
    }

    internal static class KeySearch
    {
        // Index of the key at or before time in sorted, non-empty times, and the fraction toward
        // the next key (0 before the first key, 1 after the last).
        public static int Segment(float[] times, float time, out float fraction)
        {
            int i = 0;
            while (i < times.Length - 2 && time >= times[i + 1]) i++;
            fraction = times.Length == 1 ? 0f : Mathf.InverseLerp(times[i], times[i + 1], time);
            return i;
        }
    }
}
