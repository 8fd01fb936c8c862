// Stand-in for Unity (UnityEngine): the Transform hierarchy and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public Vector3 position
        {
            get { return (object)parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = Quaternion.Normalize((object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return (object)parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t.parentT)
            {
                p = t.localRot * Vector3.Scale(t.localScl, p) + t.localPos;
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if ((object)parentT != null)
            {
                p = parentT.InverseTransformPoint(p);
            }
            return Vector3.Scale(Inv(localScl), Quaternion.Inverse(localRot) * (p - localPos));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        static Vector3 Inv(Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentT || (object)p != null && p.IsChildOf(this))
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = go.activeInHierarchy && !go.IsAsset;
            Link(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = (object)p == null ? scale : Vector3.Scale(scale, Inv(p.lossyScale));
            }
            bool now = go.activeInHierarchy && !go.IsAsset;
            if (before && !now)
            {
                Engine.Sleep(go);
            }
            else if (now && !before)
            {
                Engine.Wake(go);
            }
        }

        internal void Link(Transform p)
        {
            if ((object)parentT != null)
            {
                parentT.children.Remove(this);
            }
            parentT = p;
            if ((object)p != null)
            {
                p.children.Add(this);
            }
        }

        internal void TakeOver(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentT = old.parentT;
            if ((object)parentT != null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform c in children)
            {
                c.parentT = this;
            }
            old.children.Clear();
        }

        public Transform GetChild(int index) { return children[index]; }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left unchanged here, unlike Unity, which also reorders root
            // objects within their scene.
            if ((object)parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; (object)t != null; t = t.parentT)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.objName == part && !c.destroyed)
                    {
                        found = c;
                        break;
                    }
                }
                if ((object)found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.World ? v : TransformDirection(v); }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and pivot are not modelled: this reads and writes localPosition x and y, unlike
        /// Unity, which measures it from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPos; } set { localPos = new Vector3(value.x, value.y, localPos.z); } }
    }

    public enum Space
    {
        World,
        Self
    }
}
