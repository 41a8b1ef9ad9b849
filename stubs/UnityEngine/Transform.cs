// Stand-in for the game engine (not the engine itself): positions, rotations (Euler angles in
// degrees, applied z, then x, then y) and scales in a parent hierarchy. A child moves with its parent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localEuler;
        internal Vector3 m_localScale = Vector3.one;

        public Transform parent => m_parent;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The loop walks a copy of the child list taken when it starts, so children moved away
        /// during a foreach are all still visited, unlike Unity, where reparenting children while
        /// looping over a transform skips some of them.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 localEulerAngles { get => Mat3.Normalize(m_localEuler); set => m_localEuler = value; }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Mat3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        /// <summary>
        /// Read back in [0,360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get => ParentRotated ? Mat3.ToEuler(WorldRotation) : Mat3.Normalize(m_localEuler);
            set => m_localEuler = ParentRotated ? Mat3.ToEuler(m_parent.WorldRotation.Transposed * Mat3.Euler(value)) : value;
        }

        public Vector3 right => WorldRotation.Apply(new Vector3(1, 0, 0));

        bool ParentRotated => m_parent != null && (m_parent.m_localEuler != Vector3.zero || m_parent.ParentRotated);

        internal Mat3 WorldRotation => m_parent == null ? Mat3.Euler(m_localEuler) : m_parent.WorldRotation * Mat3.Euler(m_localEuler);

        internal Vector3 TransformPoint(Vector3 p) => position + WorldRotation.Apply(Mat3.Scale(lossyScale, p));

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            return Mat3.Divide(WorldRotation.Transposed.Apply(p - position), lossyScale);
        }

        /// <summary>
        /// Yaw and pitch so that +z faces the target.
        /// </summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude == 0)
                return;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            eulerAngles = new Vector3(pitch, yaw, 0);
        }

        /// <summary>
        /// Keeps the world position, rotation and scale.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            m_parent?.children.Remove(this);
            m_parent = newParent;
            newParent?.children.Add(this);
            position = pos;
            eulerAngles = euler;
            m_localScale = Mat3.Divide(scale, newParent == null ? Vector3.one : newParent.lossyScale);
            if (!wasActive && gameObject.activeInHierarchy)
                Host.Activate(gameObject);
        }

        internal void CopyLocal(Transform from)
        {
            m_localPosition = from.m_localPosition;
            m_localEuler = from.m_localEuler;
            m_localScale = from.m_localScale;
        }

        internal RectTransform ToRect()
        {
            if (this is RectTransform r)
                return r;
            RectTransform rect = new RectTransform();
            rect.CopyLocal(this);
            rect.m_parent = m_parent;
            if (m_parent != null)
                m_parent.children[m_parent.children.IndexOf(this)] = rect;
            foreach (Transform child in children)
                child.m_parent = rect;
            rect.children.AddRange(children);
            GameObject go = gameObject;
            go.components.Remove(this);
            destroyed = true;
            go.Attach(rect);
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// The size comes from the two offsets alone (offsetMin (0,0) and offsetMax (100,50) give
        /// 100 by 50), unlike Unity, where the anchors and the parent's rectangle also count.
        /// </summary>
        public Rect rect => new Rect(offsetMin.x, offsetMin.y, offsetMax.x - offsetMin.x, offsetMax.y - offsetMin.y);
    }

    public struct Rect
    {
        public float width, height;

        /// <summary>
        /// The x and y arguments are dropped and only the size is kept, unlike Unity's Rect, which
        /// also keeps its position.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            this.width = width; this.height = height;
        }
    }

    /// <summary>
    /// A rotation matrix, built as Ry * Rx * Rz from Euler angles in degrees.
    /// </summary>
    internal struct Mat3
    {
        double[,] m;

        static double Rad(float deg) => deg * Math.PI / 180.0;

        public static Mat3 Euler(Vector3 e)
        {
            double cx = Math.Cos(Rad(e.x)), sx = Math.Sin(Rad(e.x));
            double cy = Math.Cos(Rad(e.y)), sy = Math.Sin(Rad(e.y));
            double cz = Math.Cos(Rad(e.z)), sz = Math.Sin(Rad(e.z));
            return new Mat3
            {
                m = new double[,]
                {
                    { cy * cz + sy * sx * sz, -cy * sz + sy * sx * cz, sy * cx },
                    { cx * sz, cx * cz, -sx },
                    { -sy * cz + cy * sx * sz, sy * sz + cy * sx * cz, cy * cx },
                }
            };
        }

        public static Vector3 ToEuler(Mat3 r)
        {
            double x = Math.Asin(Math.Clamp(-r.m[1, 2], -1, 1));
            double y = Math.Atan2(r.m[0, 2], r.m[2, 2]);
            double z = Math.Atan2(r.m[1, 0], r.m[1, 1]);
            const double k = 180.0 / Math.PI;
            return Normalize(new Vector3((float)(x * k), (float)(y * k), (float)(z * k)));
        }

        public static Vector3 Normalize(Vector3 e)
        {
            for (int i = 0; i < 3; i++)
            {
                float a = e[i] % 360f;
                if (a < 0f)
                    a += 360f;
                e[i] = a >= 360f || Math.Abs(a) < 1e-4f || Math.Abs(a - 360f) < 1e-4f ? 0f : a;
            }
            return e;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>
        /// Component by component.
        /// </summary>
        public static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        public Mat3 Transposed
        {
            get
            {
                Mat3 t = new Mat3 { m = new double[3, 3] };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        t.m[i, j] = m[j, i];
                return t;
            }
        }

        public static Mat3 operator *(Mat3 a, Mat3 b)
        {
            Mat3 r = new Mat3 { m = new double[3, 3] };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                        r.m[i, j] += a.m[i, k] * b.m[k, j];
            return r;
        }

        public Vector3 Apply(Vector3 v) => new Vector3(
            (float)(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z),
            (float)(m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z),
            (float)(m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z));
    }
}
