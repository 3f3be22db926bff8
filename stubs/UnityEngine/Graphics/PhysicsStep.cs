// Stand-in for the Unity engine's 2D physics step, run after each FixedUpdate: it moves the bodies that
// are not kinematic (velocity, gravity scale, drag), holds the enabled distance joints to their distance
// and sends the contact messages. Circles and boxes only, rotation ignored; no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    internal static class PhysicsStep
    {
        private const int JointPasses = 4;

        private static readonly Vector2 Gravity = new Vector2(0f, -9.81f);

        /// <summary>The pairs of colliders that touched at the last step, the lower instance id first.</summary>
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static PhysicsStep()
        {
            Player.OnReset += () => touching.Clear();
        }

        internal static void Run(float step)
        {
            var bodies = new List<Rigidbody2D>();
            var joints = new List<DistanceJoint2D>();
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Player.ActiveGameObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D body && !body.isKinematic)
                    {
                        bodies.Add(body);
                    }
                    else if (c is DistanceJoint2D joint && joint.enabled)
                    {
                        joints.Add(joint);
                    }
                    else if (c is Collider2D collider && collider.enabled)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            Move(bodies, joints, step);
            SendContacts(colliders);
        }

        private static void Move(List<Rigidbody2D> bodies, List<DistanceJoint2D> joints, float step)
        {
            foreach (Rigidbody2D body in bodies)
            {
                body.previous = body.transform.position;
                body.velocity = (body.velocity + Gravity * (body.gravityScale * step)) / (1f + step * body.drag);
                body.transform.position += (Vector3)(body.velocity * step);
            }
            for (int i = 0; i < JointPasses; i++)
            {
                foreach (DistanceJoint2D joint in joints)
                {
                    Hold(joint);
                }
            }
            foreach (Rigidbody2D body in bodies)
            {
                body.velocity = ((Vector2)body.transform.position - body.previous) / step;
            }
        }

        /// <summary>Moves the joint's bodies (those not kinematic, evenly) back to the joint's distance.</summary>
        private static void Hold(DistanceJoint2D joint)
        {
            Rigidbody2D own = joint.GetComponent<Rigidbody2D>();
            Rigidbody2D other = joint.connectedBody;
            if (own == null || other == null)
            {
                return;
            }
            float ownShare = own.isKinematic ? 0f : 1f;
            float otherShare = other.isKinematic || !other.gameObject.activeInHierarchy ? 0f : 1f;
            Vector2 apart = other.transform.position - own.transform.position;
            float length = apart.magnitude;
            if (ownShare + otherShare == 0f || length < 1e-5f)
            {
                return;
            }
            Vector2 correction = apart * ((length - joint.distance) / length / (ownShare + otherShare));
            own.transform.position += (Vector3)(correction * ownShare);
            other.transform.position -= (Vector3)(correction * otherShare);
        }

        /// <summary>
        /// Enter for the pairs that started touching and Exit for those that stopped (or were turned off),
        /// where the two colliders are not on one body and at least one has a body.
        /// </summary>
        private static void SendContacts(List<Collider2D> colliders)
        {
            var shapes = colliders.Select(c => new { Collider = c, Bounds = c.bounds, Body = c.attachedRigidbody })
                .OrderBy(s => s.Bounds.min.x).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count && shapes[j].Bounds.min.x <= shapes[i].Bounds.max.x; j++)
                {
                    // Different bodies: not the same one, and not both none.
                    if (shapes[i].Body != shapes[j].Body && shapes[i].Collider.Touches(shapes[j].Collider))
                    {
                        Collider2D a = shapes[i].Collider;
                        Collider2D b = shapes[j].Collider;
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach ((Collider2D, Collider2D) pair in now.Where(p => !before.Contains(p)).ToList())
            {
                Send(pair.Item1, pair.Item2, "Enter");
            }
            foreach ((Collider2D, Collider2D) pair in before.Where(p => !now.Contains(p)).ToList())
            {
                Send(pair.Item1, pair.Item2, "Exit");
            }
        }

        /// <summary>OnTrigger…2D where either is a trigger, else OnCollision…2D, to the components of both.</summary>
        private static void Send(Collider2D a, Collider2D b, string phase)
        {
            if (!a || !b)
            {
                return;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (Component c in a.gameObject.components.ToArray())
            {
                Messages.Send(c, message, trigger ? (object)b : new Collision2D(b));
            }
            foreach (Component c in b.gameObject.components.ToArray())
            {
                Messages.Send(c, message, trigger ? (object)a : new Collision2D(a));
            }
        }
    }
}
