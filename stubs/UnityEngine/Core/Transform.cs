// Stand-in for UnityEngine: Transform (the hierarchy, sibling order, local and world position, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        protected internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get
            {
                Placeholders.FillChildren(this);
                return m_Children.Count;
            }
        }

        public Transform GetChild(int index)
        {
            // A placeholder (blank prefab) has the children its code asks for, as Find makes them.
            while (index >= m_Children.Count && index >= 0 && m_GameObject != null && m_GameObject.m_Placeholder)
            {
                // Unity never creates children on demand: on any transform an index out of range
                // throws, as it does below for transforms that are not placeholders.
                Placeholders.CreateChild(this, "Child" + m_Children.Count, m_GameObject.m_PlaceholderDepth);
            }
            if (index < 0 || index >= m_Children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!IsAlive(p))
            {
                p = null;
            }
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: cannot make " + name + " a child of its own descendant " + p.name + ".");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = LossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = p != null ? p.LossyScale : new Vector3(1f, 1f, 1f);
                m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
                rotation = worldRot;
                position = worldPos;
            }
            if (m_GameObject != null)
            {
                Lifecycle.RefreshTree(m_GameObject);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform Find(string n)
        {
            // Unity's Find returns null for a path that names no child. Here, on a placeholder,
            // the missing children along the path are made blank instead.
            return FindPath(n, true);
        }

        // Follows "a/b/c" through the children (active or not). On a placeholder a missing child is
        // created blank when allowCreate.
        internal Transform FindPath(string path, bool allowCreate)
        {
            if (path == null)
            {
                return null;
            }
            Transform cur = this;
            foreach (string seg in path.Split('/'))
            {
                if (seg.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in cur.m_Children)
                {
                    if (child.m_GameObject != null && !child.m_GameObject.m_Destroyed && child.m_GameObject.name == seg)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    if (!allowCreate || cur.m_GameObject == null || !cur.m_GameObject.m_Placeholder)
                    {
                        return null;
                    }
                    next = Placeholders.CreateChild(cur, seg, cur.m_GameObject.m_PlaceholderDepth).m_Transform;
                }
                cur = next;
            }
            return cur;
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here, while Unity gives a root's index among its scene's root
            // objects.
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Roots are left in place, whereas Unity's SetSiblingIndex also reorders root objects
            // within their scene.
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return m_LocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            m_LocalPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition()); }
            set { SetLocalPosition(m_Parent == null ? value : m_Parent.InverseTransformPoint(value)); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = Sane(value); }
        }

        public Quaternion rotation
        {
            get
            {
                Quaternion r = m_LocalRotation;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                {
                    r = t.m_LocalRotation * r;
                }
                return r;
            }
            set
            {
                Quaternion v = Sane(value);
                m_LocalRotation = m_Parent == null ? v : Quaternion.Inverse(m_Parent.rotation) * v;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// The local scales are multiplied up the parent chain and rotations are ignored. Unity's
        /// lossyScale also takes account of rotated, non-uniformly scaled parents, so the scale
        /// SetParent keeps can differ from Unity's in that case.
        /// </summary>
        internal Vector3 LossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                {
                    s = Vector3.Scale(s, t.m_LocalScale);
                }
                return s;
            }
        }

        private static Quaternion Sane(Quaternion q)
        {
            if (q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return q;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = point;
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                v = t.GetLocalPosition() + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, v);
            }
            return v;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            List<Transform> chain = new List<Transform>();
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                chain.Add(t);
            }
            Vector3 v = point;
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                Transform t = chain[i];
                Vector3 local = Quaternion.Inverse(t.m_LocalRotation) * (v - t.GetLocalPosition());
                v = new Vector3(Div(local.x, t.m_LocalScale.x), Div(local.y, t.m_LocalScale.y), Div(local.z, t.m_LocalScale.z));
            }
            return v;
        }

        public void LookAt(Transform target)
        {
            if (IsAlive(target))
            {
                LookAt(target.position);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.x == 0f && forward.y == 0f && forward.z == 0f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(forward, Vector3.up);
        }

        // Replaces the plain Transform of go by a RectTransform at the same place (AddComponent<RectTransform>).
        internal static void UpgradeToRect(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
            }
            rt.m_Children.AddRange(old.m_Children);
            old.m_Children.Clear();
            old.m_Parent = null;
            int ci = go.m_Components.IndexOf(old);
            go.m_Components[ci] = rt;
            go.m_Transform = rt;
            rt.SetLocalPosition(old.m_LocalPosition);
            old.m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal float m_PositionZ;

        public RectTransform()
        {
        }

        // The parent's rect in the parent's local space (empty at the parent's origin when it has none).
        private Rect ParentRect
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        private Vector2 Size
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
                    pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
            }
        }

        // Where anchoredPosition 0 puts the pivot, in the parent's local space.
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float minX = pr.x + m_AnchorMin.x * pr.width;
                float minY = pr.y + m_AnchorMin.y * pr.height;
                float maxX = pr.x + m_AnchorMax.x * pr.width;
                float maxY = pr.y + m_AnchorMax.y * pr.height;
                return new Vector2(minX + (maxX - minX) * m_Pivot.x, minY + (maxY - minY) * m_Pivot.y);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference;
            return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_PositionZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference;
            m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
            m_PositionZ = value.z;
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        // Lower-left corner of the rect relative to the lower-left anchor.
        public Vector2 offsetMin
        {
            get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 current = offsetMin;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * (1f - m_Pivot.x), m_AnchoredPosition.y + dy * (1f - m_Pivot.y));
            }
        }

        // Upper-right corner of the rect relative to the upper-right anchor.
        public Vector2 offsetMax
        {
            get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 current = offsetMax;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * m_Pivot.x, m_AnchoredPosition.y + dy * m_Pivot.y);
            }
        }
    }
}
