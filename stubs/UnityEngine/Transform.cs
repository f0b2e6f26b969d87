// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the hierarchy as a parent link plus an ordered child list, and holds live objects
    /// without a parent in Engine.roots. World position, rotation and lossy scale are built
    /// recursively up the parent chain from local values, with scale multiplied component by
    /// component. SetParent moves an object between these lists and keeps its world pose when
    /// asked. When the move turns the object on or off, it runs Life's live and activation changes.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => par; set => SetParent(value, true); }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            get => par is null ? localPosition : par.TransformPoint(localPosition);
            set => localPosition = par is null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par is null ? localRotation : par.rotation * localRotation;
            set => localRotation = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par is null ? localScale : Vector3.Scale(par.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
            return par is null ? l : par.TransformPoint(l);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 l = (par is null ? w : par.InverseTransformPoint(w)) - localPosition;
            l = Quaternion.Inverse(localRotation) * l;
            return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-9f ? 0 : a / b;

        // Turns forward (z) toward the point, world up kept.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude < 1e-12f) return;
            float yaw = (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -(float)Math.Asin(d.y / d.magnitude) * Mathf.Rad2Deg;
            rotation = Quaternion.Euler(pitch, yaw, 0);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            var g = gameObject;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasOn = g.live && g.activeInHierarchy;
            if (par is not null) par.children.Remove(this); else if (g.live) Engine.roots.Remove(g);
            par = p;
            bool live = p is null ? g.live : p.gameObject.live;
            if (p is not null) p.children.Add(this); else if (live) Engine.roots.Add(g);
            if (live != g.live) Life.SetLive(g, live);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool nowOn = g.live && g.activeInHierarchy;
            if (nowOn && !wasOn) Life.Activate(g);
            else if (wasOn && !nowOn) Life.Deactivate(g);
        }

        // "a/b" path of children; empty segments are skipped.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var s in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.Find(c => c.name == s && !Dead(c));
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) => Find(path);

        List<Transform> Siblings => par is not null ? par.children : gameObject.live ? Engine.roots.ConvertAll(r => r.transform) : null;
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;

        public void SetSiblingIndex(int i)
        {
            if (par is null)
            {
                var rs = Engine.roots;
                if (!rs.Remove(gameObject)) return;
                rs.Insert(Math.Clamp(i, 0, rs.Count), gameObject);
                return;
            }
            par.children.Remove(this);
            par.children.Insert(Math.Clamp(i, 0, par.children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
