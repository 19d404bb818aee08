// Stand-in for Unity's Transform and RectTransform: a 2D hierarchy of local position, rotation about z
// and scale, with world values through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        float localAngle;
        [NonSerialized] Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            // World position and rotation are kept across the change but localScale is not, so the
            // world scale can change; Unity's parent setter keeps the world scale too.
            set
            {
                Vector3 pos = position;
                float angle = rotation.angle;
                if (!(_parent is null)) _parent.children.Remove(this);
                _parent = value;
                if (!(value is null)) value.children.Add(this);
                position = pos;
                rotation = new Quaternion(angle);
            }
        }

        public Transform root { get { return _parent is null ? this : _parent.root; } }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = _parent is null ? new Vector3(1, 1, 1) : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (_parent is null) return localPosition;
                Vector3 s = _parent.lossyScale;
                return _parent.position + _parent.rotation * new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
            }
            set
            {
                if (_parent is null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale;
                Vector3 p = new Quaternion(-_parent.rotation.angle) * (value - _parent.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(localAngle + (_parent is null ? 0 : _parent.rotation.angle)); }
            set { localAngle = value.angle - (_parent is null ? 0 : _parent.rotation.angle); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only direct children are matched, by whole name, whereas Unity's Find also follows a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
                if (child.name == name) return child;
            return null;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get { return new Rect(0, 0, offsetMax.x - offsetMin.x, offsetMax.y - offsetMin.y); }
        }
    }
}
