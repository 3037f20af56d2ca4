// Stand-in for the Unity engine (not Unity's code): Transform hierarchy and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return _parent is null ? lp : _parent.TransformPoint(lp); }
            set { lp = _parent is null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? lr : _parent.rotation * lr; }
            set { lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // keepWorld: the world position, rotation and scale stay as they were.
        internal void SetParent(Transform parent, bool keepWorld)
        {
            if (ReferenceEquals(parent, _parent))
                return;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (_parent is not null)
                _parent.children.Remove(this);
            _parent = parent;
            if (parent is not null)
                parent.children.Add(this);
            if (keepWorld)
            {
                position = wp;
                rotation = wr;
                ls = parent is null ? ws : Divide(ws, parent.lossyScale);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        // "a/b" is a path below this transform; "/a/b" starts at a root object.
        public Transform Find(string name)
        {
            string[] parts = name.Split('/');
            Transform t = this;
            int i = 0;
            if (name.StartsWith("/"))
            {
                t = Root(parts[1]);
                i = 2;
            }
            for (; i < parts.Length && t is not null; i++)
                t = t.Child(parts[i]);
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        Transform Child(string name)
        {
            foreach (Transform c in children)
                if (c._gameObject._name == name && !c._gameObject.dying)
                    return c;
            return null;
        }

        static Transform Root(string name)
        {
            foreach (GameObject g in Engine.Named(name))
                if (g._transform._parent is null && !g.destroyed && !g.dying && !g.prefab)
                    return g._transform;
            return null;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        // Moves along this transform's own axes.
        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(xAngle, yAngle, zAngle, Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Turn(Quaternion.Euler(xAngle, yAngle, zAngle), relativeTo);
        }

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                lr = Normalize(lr * q);
            else
                rotation = Normalize(q * rotation);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return _parent is null ? v : _parent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = _parent is null ? p : _parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n == 0f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    // Anchoring values are kept and not laid out.
    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        /// <summary>
        /// Setting this leaves localPosition and position unchanged here, whereas in Unity
        /// anchoredPosition and the transform's position move together.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }

        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }
    }
}
