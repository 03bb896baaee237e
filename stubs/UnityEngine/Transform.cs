// Stand-in for the Unity engine: Transform and RectTransform (hierarchy; world values follow the parent chain).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform))
                return;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            Link(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Wake();
        }

        internal void Link(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        // Each parent applies its scale, rotation and translation in turn.
        public Vector3 position
        {
            get
            {
                var p = localPosition;
                for (var t = parentTransform; t != null; t = t.parentTransform)
                    p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
                return p;
            }
            set { localPosition = parentTransform == null ? value : parentTransform.ToLocal(value); }
        }

        Vector3 ToLocal(Vector3 world)
        {
            var v = parentTransform == null ? world : parentTransform.ToLocal(world);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Quaternion rotation
        {
            get
            {
                var r = localRotation;
                for (var t = parentTransform; t != null; t = t.parentTransform)
                    r = t.localRotation * r;
                return r;
            }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = localScale;
                // Multiplies the local scales axis by axis and ignores every rotation in the
                // chain, so the value is exact only when no rotated child sits under a
                // non-uniformly scaled parent; Unity's lossyScale reflects the skew in that case.
                for (var t = parentTransform; t != null; t = t.parentTransform)
                    s = Vector3.Scale(t.localScale, s);
                return s;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index outside 0 to childCount - 1 throws ArgumentOutOfRangeException from the list
        /// here, unlike Unity, which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        // Direct children by name, inactive ones too; "a/b" goes down one level per name.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        internal virtual void CopyFrom(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }

        // Awake/OnEnable/OnDisable for the subtree after its activity may have changed.
        internal void Wake()
        {
            foreach (var c in gameObject.components.ToArray())
                (c as MonoBehaviour)?.Refresh();
            foreach (var child in children.ToArray())
                child.Wake();
        }
    }

    // The pivot is the centre; anchors are relative to the parent's rect.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                var area = ParentRect();
                float width = sizeDelta.x + area.width * (anchorMax.x - anchorMin.x);
                float height = sizeDelta.y + area.height * (anchorMax.y - anchorMin.y);
                return new Rect(-width / 2f, -height / 2f, width, height);
            }
        }

        // The pivot's offset from the anchor point, in the parent's space.
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorPoint(); }
            set { localPosition = new Vector3(value.x + AnchorPoint().x, value.y + AnchorPoint().y, localPosition.z); }
        }

        Rect ParentRect() => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        Vector2 AnchorPoint()
        {
            var area = ParentRect();
            return new Vector2(area.x + area.width * (anchorMin.x + anchorMax.x) / 2f, area.y + area.height * (anchorMin.y + anchorMax.y) / 2f);
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            var rt = (RectTransform)source;
            sizeDelta = rt.sizeDelta;
            anchorMin = rt.anchorMin;
            anchorMax = rt.anchorMax;
        }
    }
}
