// Stand-in for Unity's engine (not the real engine): Transform, RectTransform, RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT))
                return;
            Vector3 pos = position, lossy = LossyScale;
            Quaternion rot = rotation;
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? lossy : Vector3.Scale(lossy, Vector3.Inverse(p.LossyScale));
            }
            Engine.Refresh(gameObject);
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>
        /// This is internal in this stub, while Unity exposes it as the public read-only
        /// lossyScale.
        /// </summary>
        internal Vector3 LossyScale
        {
            get => parentT == null ? localScale : Vector3.Scale(parentT.LossyScale, localScale);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// This and InverseTransformPoint are internal in this stub, while in Unity they are
        /// public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Vector3.Scale(Vector3.Inverse(localScale), Quaternion.Inverse(localRotation) * (v - localPosition));
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = Quaternion.Normalize(q * rotation);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { found = c; break; }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        /// <summary>
        /// This stub enumerates a snapshot of the children, so reparenting inside the loop skips
        /// none. Unity's enumerator walks the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // AddComponent<RectTransform>() puts a RectTransform in this Transform's place.
        internal RectTransform ReplaceWithRect()
        {
            var r = new RectTransform { go = go, parentT = parentT, children = children, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            foreach (Transform c in children)
                c.parentT = r;
            if (parentT != null)
                parentT.children[parentT.children.IndexOf(this)] = r;
            go.components[0] = r;
            children = new List<Transform>();
            parentT = null;
            destroyed = true;
            return r;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // In this stub, anchoredPosition is simply localPosition's x and y. In Unity it is
            // measured from the anchors' reference point, and the two match only when the anchors
            // sit at the parent's pivot.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    public static class RectTransformUtility
    {
        // As for a screen-space overlay canvas (the only kind the pointer events here have): world units are pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}
