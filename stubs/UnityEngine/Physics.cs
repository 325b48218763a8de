// Stand-in for the Unity engine: 2D bodies, circle colliders, rays and trigger enters.
// Bodies move by their velocity; there is no collision response, and joints only hold their fields.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The transform's angle about z, in degrees.
        /// </summary>
        public float rotation
        {
            get { return transform.Angle; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class FixedJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 connectedAnchor;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        Collider2D _Collider;
        public Vector2 point;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            _Collider = collider;
            this.point = point;
        }

        public Transform transform
        {
            get { return _Collider.transform; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _Collider.GetComponent<Rigidbody2D>(); }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit._Collider != null; }
    }

    public static class Physics2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> _Touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        /// <summary>
        /// The nearest circle on a layer of the mask that the ray meets within the distance; an origin inside a circle hits it at 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D();
            direction = direction.normalized;
            foreach (CircleCollider2D circle in Object.FindObjectsOfType<CircleCollider2D>())
            {
                Vector2 toCenter = (Vector2)circle.transform.position - origin;
                float along = toCenter.x * direction.x + toCenter.y * direction.y;
                float aside = toCenter.magnitude * toCenter.magnitude - along * along;
                float hit = toCenter.magnitude <= circle.radius ? 0 : along - (float)System.Math.Sqrt(circle.radius * circle.radius - aside);
                if ((layerMask & (1 << circle.gameObject.layer)) != 0 && aside <= circle.radius * circle.radius && hit >= 0 && hit <= distance)
                {
                    nearest = new RaycastHit2D(circle, origin + direction * hit);
                    distance = hit;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Moves each body by its velocity, then sends OnTriggerEnter2D to both sides of each new overlap with a trigger.
        /// </summary>
        internal static void Simulate(float step)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position = body.transform.position + (Vector3)(body.velocity * step);
            }
            CircleCollider2D[] circles = Object.FindObjectsOfType<CircleCollider2D>();
            HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < circles.Length; i++)
            {
                for (int j = i + 1; j < circles.Length; j++)
                {
                    CircleCollider2D a = circles[i];
                    CircleCollider2D b = circles[j];
                    if ((a.isTrigger || b.isTrigger) && ((Vector2)(a.transform.position - b.transform.position)).magnitude < a.radius + b.radius)
                    {
                        touching.Add((a, b));
                        if (!_Touching.Contains((a, b)) && !a.gameObject.Destroyed && !b.gameObject.Destroyed)
                        {
                            a.gameObject.Send("OnTriggerEnter2D", b);
                            b.gameObject.Send("OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            _Touching = touching;
        }

        internal static void Reset()
        {
            _Touching.Clear();
        }
    }
}
