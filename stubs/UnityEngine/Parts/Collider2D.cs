// Stand-in for the Unity engine: 2D colliders (shapes only, no solver) and Rigidbody2D.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The world-space box around the collider's shape.</summary>
        public Bounds bounds
        {
            get
            {
                Rect r = LocalRect();
                Bounds b = new Bounds(transform.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMax, r.yMin, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMin, r.yMax, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * ((Vector3)point - transform.position);
            Vector3 s = transform.lossyScale;
            if (s.x == 0f || s.y == 0f)
                return false;
            return ContainsLocal(new Vector2(p.x / s.x, p.y / s.y));
        }

        /// <summary>The shape's box in the transform's own space.</summary>
        internal virtual Rect LocalRect()
        {
            return new Rect(m_Offset, Vector2.zero);
        }

        internal virtual bool ContainsLocal(Vector2 p)
        {
            Rect r = LocalRect();
            return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
        }

        internal static bool SpriteBox(Component c, out Bounds box)
        {
            SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
            box = sr && sr.sprite ? sr.sprite.bounds : default(Bounds);
            return sr && sr.sprite;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void OnAddedInternal()
        {
            Bounds b;
            if (SpriteBox(this, out b))
            {
                m_Size = b.size;
                offset = b.center;
            }
        }

        internal override Rect LocalRect()
        {
            return new Rect(offset - m_Size * 0.5f, m_Size);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Rect LocalRect()
        {
            return new Rect(offset.x - m_Radius, offset.y - m_Radius, m_Radius * 2f, m_Radius * 2f);
        }

        internal override bool ContainsLocal(Vector2 p)
        {
            return (p - offset).sqrMagnitude <= m_Radius * m_Radius;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        /// <summary>The outline; here always taken as its bounding rectangle.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value ?? new Vector2[0]; }
        }

        internal override void OnAddedInternal()
        {
            Bounds b;
            if (SpriteBox(this, out b))
            {
                Vector3 lo = b.min, hi = b.max;
                // The new outline is the four corners of the sprite's bounds, whereas Unity traces
                // a PolygonCollider2D's outline from the sprite's physics shape.
                m_Points = new[] { new Vector2(lo.x, lo.y), new Vector2(hi.x, lo.y), new Vector2(hi.x, hi.y), new Vector2(lo.x, hi.y) };
            }
        }

        internal override Rect LocalRect()
        {
            if (m_Points.Length == 0)
                return base.LocalRect();
            Vector2 lo = m_Points[0], hi = m_Points[0];
            foreach (Vector2 p in m_Points)
            {
                lo = new Vector2(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y));
                hi = new Vector2(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y));
            }
            return new Rect(lo + offset, hi - lo);
        }
    }

    public class Rigidbody2D : Component
    {
        bool m_HasMove;
        Vector2 m_MovePosition;
        bool m_HasRotate;
        float m_MoveRotation;

        public Vector2 position
        {
            get { return transform.position; }
            // The transform moves at once and keeps its z. In Unity, setting Rigidbody2D.position
            // moves the body, and the transform follows only after the next physics step.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>The z angle in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        /// <summary>Moves the body at the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            m_HasMove = true;
            m_MovePosition = position;
        }

        /// <summary>Turns the body to the z angle at the next physics step.</summary>
        public void MoveRotation(float angle)
        {
            m_HasRotate = true;
            m_MoveRotation = angle;
        }

        internal void ApplyMoves()
        {
            if (m_HasMove)
                position = m_MovePosition;
            if (m_HasRotate)
                rotation = m_MoveRotation;
            m_HasMove = m_HasRotate = false;
        }
    }
}
