// Stand-in for Unity's 2D physics (UnityEngine): gravity, bodies moved by their velocity, circle and box
// contacts that reflect the velocity or trigger, and OverlapPoint. No rotation, friction or joints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public abstract class Collider2D : Behaviour {
        public bool isTrigger;

        /// <summary>
        /// The centre is the object's position alone; Unity's colliders also have an offset, which
        /// this stub lacks.
        /// </summary>
        internal Vector2 Center { get { return transform.position; } }

        // Whether the circle touches this collider, and the contact normal pointing towards the circle.
        internal abstract bool Touches(CircleCollider2D circle, out Vector2 normal);
        internal abstract bool Contains(Vector2 point);
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        internal float Radius { get { return radius * System.Math.Max(System.Math.Abs(transform.localScale.x), System.Math.Abs(transform.localScale.y)); } }

        internal override bool Touches(CircleCollider2D circle, out Vector2 normal) {
            Vector2 offset = circle.Center - Center;
            normal = offset.normalized;
            return offset.magnitude <= Radius + circle.Radius;
        }

        internal override bool Contains(Vector2 point) { return (point - Center).magnitude <= Radius; }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        private Vector2 Half { get { return new Vector2(size.x * transform.localScale.x, size.y * transform.localScale.y) / 2; } }

        internal override bool Touches(CircleCollider2D circle, out Vector2 normal) {
            Vector2 center = Center, point = circle.Center;
            Vector2 nearest = new Vector2(Mathf.Clamp(point.x, center.x - Half.x, center.x + Half.x), Mathf.Clamp(point.y, center.y - Half.y, center.y + Half.y));
            normal = (point - nearest).magnitude > 1e-5f ? (point - nearest).normalized : (point - center).normalized;
            return (point - nearest).magnitude <= circle.Radius;
        }

        internal override bool Contains(Vector2 point) {
            return Mathf.Abs(point.x - Center.x) <= Half.x && Mathf.Abs(point.y - Center.y) <= Half.y;
        }
    }

    public class Collision2D {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D {
        private static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Reset() {
            gravity = new Vector2(0, -9.81f);
            touching.Clear();
        }

        public static Collider2D OverlapPoint(Vector2 point) {
            return Engine.Active<Collider2D>().FirstOrDefault(collider => collider.enabled && collider.Contains(point));
        }

        internal static void Step(float deltaTime) {
            // Kinematic bodies are skipped entirely and never move, whereas in Unity a kinematic
            // body still moves by its velocity, only without gravity or forces.
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>().Where(body => !body.isKinematic)) {
                body.velocity += gravity * deltaTime;
                body.transform.position += (Vector3)(body.velocity * deltaTime);

                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                if (circle == null || !circle.enabled) {
                    continue;
                }
                foreach (Collider2D other in Engine.Active<Collider2D>().Where(other => other.enabled && other.gameObject != body.gameObject)) {
                    Vector2 normal;
                    var pair = new KeyValuePair<Collider2D, Collider2D>(circle, other);
                    if (!other.Touches(circle, out normal)) {
                        // Leaving contact sends no message here; Unity sends OnCollisionExit2D or
                        // OnTriggerExit2D.
                        touching.Remove(pair);
                    } else if (touching.Add(pair) && !body.destroyed) {
                        Contact(body, circle, other, normal);
                    }
                }
            }
        }

        // First touch: a trigger tells both objects; otherwise the body bounces off and both are told.
        private static void Contact(Rigidbody2D body, CircleCollider2D circle, Collider2D other, Vector2 normal) {
            if (circle.isTrigger || other.isTrigger) {
                body.gameObject.Message("OnTriggerEnter2D", other);
                other.gameObject.Message("OnTriggerEnter2D", circle);
                return;
            }
            float along = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (along < 0) {
                // The inward part of the velocity is mirrored, giving a fully elastic bounce,
                // while Unity's default material has zero bounciness.
                body.velocity -= 2 * along * normal;
            }
            body.gameObject.Message("OnCollisionEnter2D", new Collision2D(other));
            other.gameObject.Message("OnCollisionEnter2D", new Collision2D(circle));
        }
    }
}
