// Stand-in for UnityEngine.Physics (Unity 4), queries part: rays, line casts and sphere overlaps
// against the axis-aligned world boxes of enabled colliders on active scene objects, filtered by a
// layer mask (bit of gameObject.layer), nearest hit first. As in Unity 4, triggers are hit too, and a
// collider whose box contains the ray's origin is not hit. A ray's normal is the face of the box it
// enters. The stepping part (Simulate, MouseEvents) is in PhysicsSimulation.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Physics
    {
        public const int DefaultRaycastLayers = -5;

        private static Vector3 _gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }

        // ---- the scene's physics components ----------------------------------------------------

        private static readonly List<Collider> colliders = new List<Collider>();
        private static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        private static readonly List<Camera> cameras = new List<Camera>();
        private static bool dirty = true;
        private static int builtFrame = int.MinValue;

        /// <summary>
        /// A physics component was made (added or cloned): the lists are gathered again before the
        /// next query.
        /// </summary>
        internal static void MarkCollidersDirty()
        {
            dirty = true;
        }

        /// <summary>
        /// Gathers the colliders, rigidbodies, agents and cameras of every live scene object, once
        /// a frame and again whenever one was made since.
        /// </summary>
        private static void Refresh()
        {
            int frame = Time.frameCount;
            if (!dirty && builtFrame == frame)
            {
                return;
            }
            dirty = false;
            builtFrame = frame;
            colliders.Clear();
            bodies.Clear();
            agents.Clear();
            cameras.Clear();
            foreach (GameObject go in Engine.Objects)
            {
                if (go == null)
                {
                    continue;
                }
                Component[] components = go.GetComponents(typeof(Component));
                for (int i = 0; i < components.Length; i++)
                {
                    Component c = components[i];
                    if (c is Collider)
                    {
                        colliders.Add((Collider)c);
                    }
                    else if (c is Rigidbody)
                    {
                        bodies.Add((Rigidbody)c);
                    }
                    else if (c is NavMeshAgent)
                    {
                        agents.Add((NavMeshAgent)c);
                    }
                    else if (c is Camera)
                    {
                        cameras.Add((Camera)c);
                    }
                }
            }
        }

        internal static List<Camera> SceneCameras()
        {
            Refresh();
            return cameras;
        }

        /// <summary>
        /// A collider that queries and the simulation see: alive, enabled, on an active object.
        /// </summary>
        internal static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            GameObject go = c.gameObject;
            if (ReferenceEquals(go, null))
            {
                return false;
            }
            int layer = go.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        // ---- rays --------------------------------------------------------------------------------

        /// <summary>
        /// A ray (direction normalized) against one collider's world box. A box holding the origin
        /// is not hit.
        /// </summary>
        internal static bool RaycastCollider(Collider c, Vector3 origin, Vector3 direction, float maxDistance, ref RaycastHit hit)
        {
            Vector3 min;
            Vector3 max;
            c.GetWorldBox(out min, out max);
            float t;
            Vector3 normal;
            if (!RayBox(origin, direction, min, max, out t, out normal) || t > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit(origin + direction * t, normal, t, c);
            return true;
        }

        /// <summary>
        /// Slab test of a ray against a box; gives the entry distance and the entered face's
        /// normal. False when the origin is inside the box or the ray misses it.
        /// </summary>
        internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float tEnter, out Vector3 normal)
        {
            tEnter = 0f;
            normal = Vector3.zero;
            if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z)
            {
                return false;
            }
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    enterAxis = axis;
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
                if (tMin > tMax)
                {
                    return false;
                }
            }
            // An origin on the box's surface, leaving it or running along it, does not hit it.
            if (tMax < 0f || enterAxis < 0 || tMin < 0f)
            {
                return false;
            }
            tEnter = tMin;
            float sign = (enterAxis == 0 ? direction.x : enterAxis == 1 ? direction.y : direction.z) > 0f ? -1f : 1f;
            normal = enterAxis == 0 ? new Vector3(sign, 0f, 0f) : enterAxis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }

        private static bool CastNearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude < 1e-20f || maxDistance < 0f || float.IsNaN(maxDistance))
            {
                return false;
            }
            Vector3 dir = direction.normalized;
            Refresh();
            bool found = false;
            float best = maxDistance;
            RaycastHit candidate = default(RaycastHit);
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = colliders[i];
                if (!InMask(c, layerMask) || !IsLive(c))
                {
                    continue;
                }
                if (RaycastCollider(c, origin, dir, best, ref candidate) && (!found || candidate.distance < hitInfo.distance))
                {
                    hitInfo = candidate;
                    best = candidate.distance;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return CastNearest(origin, direction, distance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastNearest(origin, direction, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastNearest(ray.origin, ray.direction, distance, layerMask, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return CastNearest(start, d, d.magnitude, layerMask, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            Refresh();
            List<Collider> found = new List<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = colliders[i];
                if (InMask(c, layerMask) && IsLive(c) && SphereTouches(c, position, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        private static bool SphereTouches(Collider c, Vector3 position, float radius)
        {
            Vector3 min;
            Vector3 max;
            c.GetWorldBox(out min, out max);
            float dx = Math.Max(0f, Math.Max(min.x - position.x, position.x - max.x));
            float dy = Math.Max(0f, Math.Max(min.y - position.y, position.y - max.y));
            float dz = Math.Max(0f, Math.Max(min.z - position.z, position.z - max.z));
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }
    }
}
