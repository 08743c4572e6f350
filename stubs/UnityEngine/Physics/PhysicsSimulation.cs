// Stand-in for UnityEngine.Physics (Unity 4), stepping part: what the engine stand-in's frame loop
// runs after FixedUpdate (Simulate: rigidbodies, NavMeshAgents, trigger and collision messages) and
// before Update (MouseEvents: OnMouseEnter/Over/Down/Up/Drag/Exit for the collider under the pointer).
// Bodies are pushed out of solid colliders along the axis they entered by, and a body that runs into
// another moving body is left at its surface when they meet; no other dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Physics
    {
        // Contact slack: boxes this close count as touching, so a body resting on a floor stays in
        // contact with it.
        private const float ContactSkin = 0.01f;
        // Penetration below this is left alone (a body pushed out sits exactly on the surface).
        private const float EntryTolerance = 0.001f;
        private const int MaxSubsteps = 16;
        /// <summary>
        /// A body in this stub climbs onto ledges up to this height (see PushOut). A Unity
        /// Rigidbody has no step-up of its own.
        /// </summary>
        private const float MaxStepHeight = 0.35f;

        private struct Pair : IEquatable<Pair>
        {
            public Collider a;
            public Collider b;
            public int genA;
            public int genB;

            public Pair(Collider x, Collider y)
            {
                int ix = x.GetInstanceID();
                int iy = y.GetInstanceID();
                if (ix < iy || (ix == iy && System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(x) <= System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(y)))
                {
                    a = x;
                    b = y;
                }
                else
                {
                    a = y;
                    b = x;
                }
                genA = a.generation;
                genB = b.generation;
            }

            public bool Equals(Pair other)
            {
                return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b) && genA == other.genA && genB == other.genB;
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return (System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 397) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b) ^ (genA * 31 + genB);
            }
        }

        private class Contact
        {
            public Collider mine;
            public Collider other;
            public Vector3 point;
            // From the other collider toward mine.
            public Vector3 normal;
        }

        // A pair of references compared by identity: (collider, collider) for ignored pairs.
        private struct BodyAndCollider : IEquatable<BodyAndCollider>
        {
            public object first;
            public Collider collider;

            public BodyAndCollider(Rigidbody body, Collider collider)
            {
                this.first = body;
                this.collider = collider;
            }

            public bool Equals(BodyAndCollider other)
            {
                return ReferenceEquals(first, other.first) && ReferenceEquals(collider, other.collider);
            }

            public override bool Equals(object obj)
            {
                return obj is BodyAndCollider && Equals((BodyAndCollider)obj);
            }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(first) * 397 ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(collider);
            }
        }

        private static HashSet<Pair> triggerPairs = new HashSet<Pair>();
        private static Dictionary<Pair, Contact> contactPairs = new Dictionary<Pair, Contact>();

        // Mouse state.
        private static GameObject mouseOver;
        private static GameObject mouseDownOn;

        /// <summary>
        /// Back to a fresh world: default gravity, no pairs, no mouse-over state.
        /// </summary>
        internal static void ResetState()
        {
            _gravity = new Vector3(0f, -9.81f, 0f);
            triggerPairs = new HashSet<Pair>();
            contactPairs = new Dictionary<Pair, Contact>();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            ignoredPairs = new HashSet<BodyAndCollider>();
            mouseOver = null;
            mouseDownOn = null;
            colliders.Clear();
            bodies.Clear();
            agents.Clear();
            cameras.Clear();
            dirty = true;
            builtFrame = int.MinValue;
        }

        // ---- which pairs meet ------------------------------------------------------------------------

        // Per layer, the layers it does not meet (Unity's layer collision matrix, set by the host).
        private static readonly int[] ignoredLayers = new int[32];
        private static HashSet<BodyAndCollider> ignoredPairs = new HashSet<BodyAndCollider>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("Layer numbers must be between 0 and 31.");
                return;
            }
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        /// <summary>
        /// Whether two colliders meet (push each other, send collision and trigger messages).
        /// </summary>
        internal static bool Meet(Collider x, Collider y)
        {
            int lx = x.gameObject.layer;
            int ly = y.gameObject.layer;
            if (lx >= 0 && lx < 32 && ly >= 0 && ly < 32 && (ignoredLayers[lx] & (1 << ly)) != 0)
            {
                return false;
            }
            if (ignoredPairs.Count > 0)
            {
                Pair key = new Pair(x, y);
                BodyAndCollider entry = new BodyAndCollider(null, null);
                entry.first = key.a;
                entry.collider = key.b;
                return !ignoredPairs.Contains(entry);
            }
            return true;
        }

        // ---- the fixed step --------------------------------------------------------------------------

        /// <summary>
        /// One physics step of dt seconds: moves every awake, non-kinematic rigidbody on an active
        /// object and every NavMeshAgent, then sends OnCollisionEnter/Exit and OnTriggerEnter/Exit.
        /// </summary>
        internal static void Simulate(float dt)
        {
            Refresh();
            if (dt <= 0f)
            {
                dt = 0f;
            }

            // Solid colliders that do not move with a simulated body, with their boxes.
            List<Collider> solids = new List<Collider>();
            List<Vector3> solidMin = new List<Vector3>();
            List<Vector3> solidMax = new List<Vector3>();
            Dictionary<Rigidbody, List<Collider>> bodyColliders = new Dictionary<Rigidbody, List<Collider>>();
            List<Collider> live = new List<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = colliders[i];
                if (!IsLive(c))
                {
                    continue;
                }
                live.Add(c);
                Rigidbody owner = c.attachedRigidbody;
                if (owner != null && IsSimulated(owner))
                {
                    List<Collider> list;
                    if (!bodyColliders.TryGetValue(owner, out list))
                    {
                        list = new List<Collider>();
                        bodyColliders.Add(owner, list);
                    }
                    list.Add(c);
                }
                else if (!c.isTrigger)
                {
                    Vector3 min;
                    Vector3 max;
                    c.GetWorldBox(out min, out max);
                    solids.Add(c);
                    solidMin.Add(min);
                    solidMax.Add(max);
                }
            }

            // Bodies.
            List<Rigidbody> moving = new List<Rigidbody>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Rigidbody body = bodies[i];
                if (IsSimulated(body))
                {
                    moving.Add(body);
                }
            }
            for (int i = 0; i < moving.Count; i++)
            {
                Rigidbody body = moving[i];
                List<Collider> mine;
                if (!bodyColliders.TryGetValue(body, out mine))
                {
                    mine = new List<Collider>();
                }
                StepBody(body, mine, solids, solidMin, solidMax, dt);
            }

            // Agents.
            for (int i = 0; i < agents.Count; i++)
            {
                NavMeshAgent agent = agents[i];
                if (agent != null && agent.enabled && agent.gameObject.activeInHierarchy)
                {
                    agent.Step(dt);
                }
            }

            // Contacts of simulated bodies with any solid collider outside the body.
            Dictionary<Pair, Contact> newContacts = new Dictionary<Pair, Contact>();
            foreach (KeyValuePair<Rigidbody, List<Collider>> entry in bodyColliders)
            {
                Rigidbody body = entry.Key;
                if (!body.detectCollisions)
                {
                    continue;
                }
                Transform bodyTransform = body.transform;
                foreach (Collider mine in entry.Value)
                {
                    if (mine.isTrigger || !IsLive(mine))
                    {
                        continue;
                    }
                    Vector3 mMin;
                    Vector3 mMax;
                    mine.GetWorldBox(out mMin, out mMax);
                    for (int j = 0; j < live.Count; j++)
                    {
                        Collider other = live[j];
                        if (other.isTrigger || !IsLive(other) || ReferenceEquals(other, mine))
                        {
                            continue;
                        }
                        Rigidbody otherBody = other.attachedRigidbody;
                        if (otherBody == body || other.transform.IsChildOf(bodyTransform) || bodyTransform.IsChildOf(other.transform))
                        {
                            continue;
                        }
                        if (otherBody != null && !otherBody.detectCollisions)
                        {
                            continue;
                        }
                        Vector3 oMin;
                        Vector3 oMax;
                        other.GetWorldBox(out oMin, out oMax);
                        if (!BoxesOverlap(mMin, mMax, oMin, oMax, ContactSkin) || !Meet(mine, other))
                        {
                            continue;
                        }
                        Pair key = new Pair(mine, other);
                        if (IsSimulated(otherBody) && !contactPairs.ContainsKey(key))
                        {
                            // A body that runs into another is left at the face it came in through.
                            Vector3 face = SeparationNormal(mMin, mMax, oMin, oMax, body.velocity);
                            // Unity applies a collision response to both moving bodies. This stub
                            // only moves this body back to the face it came in through and removes
                            // its speed into that face. It does so only when the pair was not
                            // touching on the step before.
                            float into = Vector3.Dot(body.velocity, face);
                            if (into < 0f)
                            {
                                Vector3 push = face * Vector3.Dot(face, face.x + face.y + face.z > 0f ? oMax - mMin : oMin - mMax);
                                bodyTransform.position += push;
                                mMin += push;
                                mMax += push;
                                body.velocity -= face * into;
                            }
                        }
                        if (newContacts.ContainsKey(key))
                        {
                            continue;
                        }
                        Contact contact;
                        if (contactPairs.TryGetValue(key, out contact))
                        {
                            newContacts.Add(key, contact);
                            continue;
                        }
                        contact = new Contact();
                        contact.mine = mine;
                        contact.other = other;
                        Vector3 normal = SeparationNormal(mMin, mMax, oMin, oMax, Vector3.zero);
                        contact.normal = normal;
                        contact.point = SurfacePoint((mMin + mMax) * 0.5f, oMin, oMax, normal);
                        newContacts.Add(key, contact);
                    }
                }
            }

            // Trigger pairs: a trigger and another collider overlapping, at least one with a body.
            // Each live collider's body and box are taken once (zombies bring hundreds of hit boxes).
            List<Collider> now = new List<Collider>();
            List<Rigidbody> nowBody = new List<Rigidbody>();
            List<Vector3> nowMin = new List<Vector3>();
            List<Vector3> nowMax = new List<Vector3>();
            for (int i = 0; i < live.Count; i++)
            {
                if (IsLive(live[i]))
                {
                    Vector3 min;
                    Vector3 max;
                    live[i].GetWorldBox(out min, out max);
                    now.Add(live[i]);
                    nowBody.Add(live[i].attachedRigidbody);
                    nowMin.Add(min);
                    nowMax.Add(max);
                }
            }
            HashSet<Pair> newTriggers = new HashSet<Pair>();
            for (int i = 0; i < now.Count; i++)
            {
                Collider x = now[i];
                Rigidbody xb = nowBody[i];
                if (xb == null)
                {
                    continue;
                }
                for (int j = 0; j < now.Count; j++)
                {
                    Collider y = now[j];
                    if (i == j || (!x.isTrigger && !y.isTrigger) || nowBody[j] == xb)
                    {
                        continue;
                    }
                    if (BoxesOverlap(nowMin[i], nowMax[i], nowMin[j], nowMax[j], 0f) && Meet(x, y))
                    {
                        newTriggers.Add(new Pair(x, y));
                    }
                }
            }


            // Messages: ends first, then starts.
            HashSet<Pair> oldTriggers = triggerPairs;
            // Unity also sends OnTriggerStay and OnCollisionStay on each step while a pair keeps
            // touching. This stub sends only the Exit and Enter messages, when a pair ends or
            // starts.
            Dictionary<Pair, Contact> oldContacts = contactPairs;
            triggerPairs = newTriggers;
            contactPairs = newContacts;

            foreach (Pair p in oldTriggers)
            {
                if (!newTriggers.Contains(p) && p.a != null && p.b != null)
                {
                    SendPair(p.a, p.b, "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<Pair, Contact> entry in oldContacts)
            {
                if (!newContacts.ContainsKey(entry.Key) && entry.Key.a != null && entry.Key.b != null)
                {
                    SendCollision(entry.Value, "OnCollisionExit");
                }
            }
            foreach (KeyValuePair<Pair, Contact> entry in newContacts)
            {
                if (!oldContacts.ContainsKey(entry.Key))
                {
                    SendCollision(entry.Value, "OnCollisionEnter");
                }
            }
            foreach (Pair p in newTriggers)
            {
                if (!oldTriggers.Contains(p))
                {
                    SendPair(p.a, p.b, "OnTriggerEnter");
                }
            }
        }

        private static bool IsSimulated(Rigidbody body)
        {
            return body != null && !body.isKinematic && body.gameObject.activeInHierarchy;
        }

        private static bool BoxesOverlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float slack)
        {
            return aMin.x < bMax.x + slack && aMax.x > bMin.x - slack
                && aMin.y < bMax.y + slack && aMax.y > bMin.y - slack
                && aMin.z < bMax.z + slack && aMax.z > bMin.z - slack;
        }

        /// <summary>
        /// Unit axis of the face of box b that box a, moving at velocity, came in through (the one
        /// it crossed last: least deep for the speed into it; for a still box, least deep), pointing
        /// from b toward a.
        /// </summary>
        private static Vector3 SeparationNormal(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, Vector3 velocity)
        {
            float bestDepth = float.PositiveInfinity;
            Vector3 best = Vector3.up;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = (Get(bMax, axis) - Get(aMin, axis)) / Math.Max(-Get(velocity, axis), 0.001f);
                float down = (Get(aMax, axis) - Get(bMin, axis)) / Math.Max(Get(velocity, axis), 0.001f);
                if (up < bestDepth)
                {
                    bestDepth = up;
                    best = Axis(axis, 1f);
                }
                if (down < bestDepth)
                {
                    bestDepth = down;
                    best = Axis(axis, -1f);
                }
            }
            return best;
        }

        /// <summary>
        /// The point on box b's face with the given outward normal nearest to p.
        /// </summary>
        private static Vector3 SurfacePoint(Vector3 p, Vector3 bMin, Vector3 bMax, Vector3 normal)
        {
            Vector3 q = new Vector3(Mathf.Clamp(p.x, bMin.x, bMax.x), Mathf.Clamp(p.y, bMin.y, bMax.y), Mathf.Clamp(p.z, bMin.z, bMax.z));
            if (normal.x > 0.5f) q.x = bMax.x;
            if (normal.x < -0.5f) q.x = bMin.x;
            if (normal.y > 0.5f) q.y = bMax.y;
            if (normal.y < -0.5f) q.y = bMin.y;
            if (normal.z > 0.5f) q.z = bMax.z;
            if (normal.z < -0.5f) q.z = bMin.z;
            return q;
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        private static Vector3 Axis(int axis, float sign)
        {
            return axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
        }

        /// <summary>
        /// Integrates one body and pushes it out of the solid colliders it sinks into.
        /// </summary>
        private static void StepBody(Rigidbody body, List<Collider> mine, List<Collider> solids, List<Vector3> solidMin, List<Vector3> solidMax, float dt)
        {
            if (body.IsSleeping())
            {
                return;
            }
            RigidbodyConstraints k = body.constraints;
            Vector3 v = body.velocity;
            if (body.useGravity)
            {
                v += _gravity * dt;
            }
            v += body.pendingAcceleration * dt;
            body.pendingAcceleration = Vector3.zero;
            v *= Mathf.Clamp01(1f - body.drag * dt);
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;

            Vector3 w = body.angularVelocity;
            w += body.pendingAngularAcceleration * dt;
            body.pendingAngularAcceleration = Vector3.zero;
            w *= Mathf.Clamp01(1f - body.angularDrag * dt);
            if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (body.maxAngularVelocity > 0f && w.magnitude > body.maxAngularVelocity)
            {
                w = w.normalized * body.maxAngularVelocity;
            }

            Transform t = body.transform;
            Transform bodyTransform = t;

            // The solid colliders of this body, and the static solids it may meet this step.
            List<Collider> shapes = new List<Collider>();
            Vector3 boxMin = Vector3.zero;
            Vector3 boxMax = Vector3.zero;
            for (int i = 0; i < mine.Count; i++)
            {
                Collider c = mine[i];
                if (c.isTrigger)
                {
                    continue;
                }
                Vector3 cmin;
                Vector3 cmax;
                c.GetWorldBox(out cmin, out cmax);
                if (shapes.Count == 0)
                {
                    boxMin = cmin;
                    boxMax = cmax;
                }
                else
                {
                    boxMin = Vector3.Min(boxMin, cmin);
                    boxMax = Vector3.Max(boxMax, cmax);
                }
                shapes.Add(c);
            }

            Vector3 travel = v * dt;
            List<int> near = new List<int>();
            if (shapes.Count > 0 && body.detectCollisions)
            {
                Vector3 sweptMin = Vector3.Min(boxMin, boxMin + travel) - Vector3.one * 0.5f;
                Vector3 sweptMax = Vector3.Max(boxMax, boxMax + travel) + Vector3.one * 0.5f;
                for (int i = 0; i < solids.Count; i++)
                {
                    if (BoxesOverlap(sweptMin, sweptMax, solidMin[i], solidMax[i], 0f) && !solids[i].transform.IsChildOf(bodyTransform) && !bodyTransform.IsChildOf(solids[i].transform))
                    {
                        near.Add(i);
                    }
                }
            }

            // Small steps, so a fast body does not pass through a thin wall.
            int steps = 1;
            if (near.Count > 0)
            {
                Vector3 size = boxMax - boxMin;
                float smallest = Math.Max(0.02f, Math.Min(size.x, Math.Min(size.y, size.z)));
                steps = (int)Math.Ceiling(travel.magnitude / (smallest * 0.5f));
                steps = Math.Max(1, Math.Min(MaxSubsteps, steps));
            }
            float h = dt / steps;
            // Ledges up to a fifth of the body's height (at most MaxStepHeight) are stepped onto.
            float stepHeight = Math.Min(MaxStepHeight, 0.2f * (boxMax.y - boxMin.y));
            for (int s = 0; s < steps; s++)
            {
                Vector3 before = t.position;
                t.position = before + v * h;
                if (near.Count > 0)
                {
                    v = PushOut(body, t, shapes, near, solids, solidMin, solidMax, v, k, v * h, stepHeight);
                }
            }

            // Rotation.
            float angle = w.magnitude * dt;
            if (angle > 1e-7f)
            {
                t.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, w / w.magnitude) * t.rotation;
            }
            body.velocity = v;
            body.angularVelocity = w;
        }

        /// <summary>
        /// Moves the body out of every nearby solid box its shapes sink into: along a face it was
        /// clear of before this move (the top face first, so a body lands on floors and slides over
        /// seams between them; a ledge lower than stepHeight counts as such a top), else along the
        /// shallowest way out; velocity into the face is removed.
        /// </summary>
        private static Vector3 PushOut(Rigidbody body, Transform t, List<Collider> shapes, List<int> near, List<Collider> solids, List<Vector3> solidMin, List<Vector3> solidMax, Vector3 v, RigidbodyConstraints k, Vector3 moved, float stepHeight)
        {
            int count = shapes.Count;
            Vector3[] prevMin = new Vector3[count];
            Vector3[] prevMax = new Vector3[count];
            Vector3[] curMin = new Vector3[count];
            Vector3[] curMax = new Vector3[count];
            for (int si = 0; si < count; si++)
            {
                shapes[si].GetWorldBox(out curMin[si], out curMax[si]);
                prevMin[si] = curMin[si] - moved;
                prevMax[si] = curMax[si] - moved;
            }
            Vector3 total = Vector3.zero;
            for (int pass = 0; pass < 4; pass++)
            {
                bool pushed = false;
                for (int si = 0; si < count; si++)
                {
                    for (int ni = 0; ni < near.Count; ni++)
                    {
                        int index = near[ni];
                        Vector3 aMin = curMin[si] + total;
                        Vector3 aMax = curMax[si] + total;
                        Vector3 bMin = solidMin[index];
                        Vector3 bMax = solidMax[index];
                        if (!BoxesOverlap(aMin, aMax, bMin, bMax, -EntryTolerance) || !Meet(shapes[si], solids[index]))
                        {
                            continue;
                        }
                        int bestAxis = -1;
                        float bestSign = 0f;
                        float bestDepth = float.PositiveInfinity;
                        bool bestClear = false;
                        for (int axis = 0; axis < 3; axis++)
                        {
                            if (axis == 0 && (k & RigidbodyConstraints.FreezePositionX) != 0) continue;
                            if (axis == 1 && (k & RigidbodyConstraints.FreezePositionY) != 0) continue;
                            if (axis == 2 && (k & RigidbodyConstraints.FreezePositionZ) != 0) continue;
                            for (int dir = 0; dir < 2; dir++)
                            {
                                // dir 0: out through b's max face (toward +axis); dir 1: through its min face.
                                float depth = dir == 0 ? Get(bMax, axis) - Get(aMin, axis) : Get(aMax, axis) - Get(bMin, axis);
                                bool clear = dir == 0
                                    ? Get(prevMin[si], axis) >= Get(bMax, axis) - EntryTolerance
                                    : Get(prevMax[si], axis) <= Get(bMin, axis) + EntryTolerance;
                                if (axis == 1 && dir == 0 && depth <= stepHeight && prevMin[si].y >= bMin.y)
                                {
                                    // A low ledge: stepped onto rather than stopped at.
                                    clear = true;
                                }
                                bool better;
                                if (bestAxis < 0 || clear != bestClear)
                                {
                                    better = bestAxis < 0 || clear;
                                }
                                else if (clear && bestAxis == 1 && bestSign > 0f)
                                {
                                    better = false;
                                }
                                else if (clear && axis == 1 && dir == 0)
                                {
                                    better = true;
                                }
                                else
                                {
                                    better = depth < bestDepth;
                                }
                                if (better)
                                {
                                    bestAxis = axis;
                                    bestSign = dir == 0 ? 1f : -1f;
                                    bestDepth = depth;
                                    bestClear = clear;
                                }
                            }
                        }
                        if (bestAxis < 0 || bestDepth <= 0f)
                        {
                            continue;
                        }
                        Vector3 n = Axis(bestAxis, bestSign);
                        total += n * bestDepth;
                        float into = Vector3.Dot(v, n);
                        if (into < 0f)
                        {
                            v -= n * into;
                        }
                        pushed = true;
                    }
                }
                if (!pushed)
                {
                    break;
                }
            }
            if (total != Vector3.zero)
            {
                t.position = t.position + total;
            }
            return v;
        }

        private static void SendPair(Collider x, Collider y, string message)
        {
            SendTo(x, message, y);
            SendTo(y, message, x);
        }

        /// <summary>
        /// Sends to the collider's object and, when different, to its rigidbody's object.
        /// </summary>
        private static void SendTo(Collider receiver, string message, object arg)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject go = receiver.gameObject;
            Rigidbody body = receiver.attachedRigidbody;
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static void SendCollision(Contact c, string message)
        {
            if (c.mine == null || c.other == null)
            {
                return;
            }
            // Each side gets exactly one contact point, on the other box's face, with the normal
            // negated for the other collider. Unity can report several contact points for one
            // collision.
            Collision toMine = new Collision(new ContactPoint[] { new ContactPoint(c.point, c.normal) });
            Collision toOther = new Collision(new ContactPoint[] { new ContactPoint(c.point, -c.normal) });
            SendTo(c.mine, message, toMine);
            SendTo(c.other, message, toOther);
        }

        // ---- the mouse ----------------------------------------------------------------------------

        /// <summary>
        /// Casts from the main camera through Input.mousePosition; the nearest collider's object gets
        /// OnMouseEnter when it changes (the previous one OnMouseExit), OnMouseOver each frame,
        /// OnMouseDown on a left press; the object pressed gets OnMouseDrag while held and OnMouseUp
        /// (and OnMouseUpAsButton when released over it) on release.
        /// </summary>
        internal static void MouseEvents()
        {
            GameObject hover = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                int mask = cam.cullingMask & DefaultRaycastLayers;
                if (CastNearest(ray.origin, ray.direction, cam.farClipPlane, mask, out hit))
                {
                    hover = hit.collider.gameObject;
                }
            }

            if (mouseOver != null && !mouseOver.activeInHierarchy)
            {
                mouseOver = null;
            }
            if (!ReferenceEquals(hover, mouseOver))
            {
                GameObject previous = mouseOver;
                mouseOver = hover;
                if (previous != null)
                {
                    previous.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
                }
                if (hover != null)
                {
                    hover.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
                }
            }
            if (hover != null && hover.activeInHierarchy)
            {
                hover.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonDown(0) && hover != null && hover.activeInHierarchy)
            {
                mouseDownOn = hover;
                hover.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (mouseDownOn != null && Input.GetMouseButton(0) && mouseDownOn.activeInHierarchy)
            {
                mouseDownOn.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && mouseDownOn != null)
            {
                GameObject pressed = mouseDownOn;
                mouseDownOn = null;
                if (pressed.activeInHierarchy)
                {
                    pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    if (ReferenceEquals(pressed, hover))
                    {
                        pressed.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
