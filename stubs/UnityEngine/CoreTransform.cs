// Stand-in for Unity's Transform and RectTransform: a local position, rotation and scale under an
// optional parent, so children follow their parent; Euler angles read back in 0..360.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        // The angles last written through eulerAngles, returned as written while the rotation is
        // unchanged, so a written yaw reads back exactly (normalised to 0..360).
        private Vector3 _eulerWritten;
        private Quaternion _eulerWrittenFor;
        private bool _hasEulerWritten;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            // Only world position and rotation are restored. Unity also adjusts localScale so that
            // the world scale stays the same under the new parent.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
            _parent = other._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(other)] = this;
            _children.AddRange(other._children);
            foreach (var child in _children) child._parent = this;
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set
            {
                // An all-zero quaternion (new Quaternion()) is taken as no rotation.
                if (value.x == 0f && value.y == 0f && value.z == 0f && value.w == 0f) value = Quaternion.identity;
                _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                Quaternion current = rotation;
                bool unchanged = _hasEulerWritten && current.x == _eulerWrittenFor.x && current.y == _eulerWrittenFor.y
                    && current.z == _eulerWrittenFor.z && current.w == _eulerWrittenFor.w;
                // Unity works the angles out from the rotation on every read. A written (100, 0,
                // 0) reads back in Unity as (80, 180, 180), not as (100, 0, 0).
                return unchanged ? _eulerWritten : current.eulerAngles;
            }
            set
            {
                rotation = Quaternion.Euler(value);
                _eulerWritten = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
                _eulerWrittenFor = rotation;
                _hasEulerWritten = true;
            }
        }

        private static float Wrap(float angle) => angle - 360f * Mathf.FloorToInt(angle / 360f);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                _localRotation = _localRotation * Quaternion.Euler(eulers);
            else
                rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
