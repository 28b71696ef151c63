// A plain stand-in for the Unity engine, which these machines lack: physics of boxes that don't
// turn, with gravity, contacts and triggers, and no friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode { Force, Impulse }

    /// <summary>A body of mass 1.</summary>
    public class Rigidbody : Component {
        public Vector3 velocity;

        public float drag;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
    }

    /// <summary>A box of the transform's localScale around its position.</summary>
    public class Collider : Component {
        public bool isTrigger;

        internal Vector3 min => transform.position - transform.localScale / 2;

        internal Vector3 max => transform.position + transform.localScale / 2;
    }

    public struct ContactPoint {
        public Vector3 point, normal;
    }

    public class Collision {
        public GameObject gameObject;

        public ContactPoint[] contacts;
    }

    public static class Physics {
        static HashSet<(Collider, Collider)> touching = new();

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static Vector3 Each(Vector3 a, Vector3 b, Func<float, float, float> f) => new Vector3(f(a.x, b.x), f(a.y, b.y), f(a.z, b.z));

        /// <summary>Hits colliders that are not triggers and don't hold the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
            Vector3 d = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger)) {
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++) {
                    float o = Axis(origin, i), v = Axis(d, i), lo = Axis(c.min, i), hi = Axis(c.max, i);
                    inside &= o > lo && o < hi;
                    if (v == 0) {
                        if (o < lo || o > hi) far = -1;
                        continue;
                    }
                    near = Math.Max(near, Math.Min((lo - o) / v, (hi - o) / v));
                    far = Math.Min(far, Math.Max((lo - o) / v, (hi - o) / v));
                }
                if (!inside && near <= far) return true;
            }
            return false;
        }

        static void Send(Collider to, string message, object argument) {
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>()) m.Send(message, argument);
        }

        static Collision Contact(Collider other, Vector3 point, Vector3 normal) =>
            new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } };

        static void Push(Rigidbody body, Vector3 normal, float depth) {
            if (body == null || depth <= 0) return;
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
        }

        /// <summary>
        /// Moves the bodies, then sends the trigger and collision messages of the pairs that
        /// overlap, and pushes bodies out of solid colliders along the axis of least overlap.
        /// </summary>
        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                // Every body falls and moves here. There is no useGravity or isKinematic to turn
                // this off, as Unity's Rigidbody has.
                body.velocity = (body.velocity + Vector3.down * (9.81f * dt)) * Math.Max(0, 1 - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }
            Collider[] all = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++) {
                    Collider a = all[i], b = all[j];
                    if (a == null || b == null) continue;
                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    Vector3 lo = Each(a.min, b.min, Math.Max), hi = Each(a.max, b.max, Math.Min), size = hi - lo;
                    // Boxes within a millimetre touch, so a body resting on two plates touches both.
                    if ((bodyA == null && bodyB == null) || Math.Min(size.x, Math.Min(size.y, size.z)) < -0.001f) continue;
                    now.Add((a, b));
                    bool enter = !touching.Contains((a, b));
                    // Unity also sends OnTriggerStay on each physics step while a pair overlaps.
                    // This stub sends only Enter here, and Exit once the pair parts.
                    if (a.isTrigger || b.isTrigger) {
                        if (enter) {
                            Send(a, "OnTriggerEnter", b);
                            Send(b, "OnTriggerEnter", a);
                        }
                        continue;
                    }
                    int k = size.x < size.y ? (size.x < size.z ? 0 : 2) : (size.y < size.z ? 1 : 2);
                    Vector3 n = new Vector3(k == 0 ? 1 : 0, k == 1 ? 1 : 0, k == 2 ? 1 : 0);
                    if (Axis(a.transform.position - b.transform.position, k) < 0) n = -n;
                    float depth = Axis(size, k) * (bodyA != null && bodyB != null ? 0.5f : 1);
                    Push(bodyA, n, depth);
                    Push(bodyB, -n, depth);
                    string message = enter ? "OnCollisionEnter" : "OnCollisionStay";
                    Send(a, message, Contact(b, (lo + hi) / 2, n));
                    Send(b, message, Contact(a, (lo + hi) / 2, -n));
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null)) {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? b : Contact(b, default, default));
                Send(b, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? a : Contact(a, default, default));
            }
            touching = now;
        }
    }
}
