// Stand-in for the Unity engine (not Unity's code): box physics on a grid (triggers, raycasts, sphere casts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        Collider hitCollider;
        Transform hitTransform;

        public Vector3 point;
        public float distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            hitCollider = collider;
            this.point = point;
            this.distance = distance;
            // As in Unity: the transform of the rigidbody the collider belongs to, else the collider's.
            hitTransform = collider.transform;
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Rigidbody>() != null)
                {
                    hitTransform = t;
                    break;
                }
            }
        }

        public Collider collider { get { return hitCollider; } }
        public Transform transform { get { return hitTransform; } }
    }

    // Every collider is a box in world space (WorldBox). Enabled colliders on active objects sit in a
    // grid of 1-unit cells in x and y; the grid is brought up to date once a frame in StepTriggers (new
    // colliders also when a query runs; colliders that stay still less often), and every test uses the
    // current box and state of each collider the grid gives.
    public static class Physics
    {
        class Entry
        {
            public Collider collider;
            public int id;
            public bool live, inGrid, big;
            public int cx0, cy0, cx1, cy1, calm;
            public Vector3 min, max, placedMin, placedMax;
            public Rigidbody body;
            public int stamp;
        }

        const float CellSize = 1f;
        const long BigCells = 4096;
        const int IgnoreRaycastLayer = 2;
        // A collider whose box has not changed for CalmFrames frames is looked at only every 16th frame;
        // searches reach Margin units further so that one that starts moving again is still found.
        const int CalmFrames = 8;
        const float Margin = 1f;

        static List<Entry> entries = new List<Entry>();
        static List<Entry> pending = new List<Entry>();
        static Dictionary<Collider, Entry> byCollider = new Dictionary<Collider, Entry>(ReferenceEqualityComparer.Instance);
        static Dictionary<long, List<Entry>> grid = new Dictionary<long, List<Entry>>();
        static List<Entry> big = new List<Entry>();
        static int gridX0 = int.MaxValue, gridY0 = int.MaxValue, gridX1 = int.MinValue, gridY1 = int.MinValue;
        static List<Rigidbody> bodies = new List<Rigidbody>();
        static Dictionary<long, Entry[]> touching = new Dictionary<long, Entry[]>();
        static List<Entry> found = new List<Entry>();
        static int nextId, stamp, frame;

        internal static void Register(Collider collider)
        {
            Entry e = new Entry { collider = collider, id = ++nextId };
            entries.Add(e);
            pending.Add(e);
            byCollider[collider] = e;
        }

        internal static void AddBody(Rigidbody body)
        {
            bodies.Add(body);
        }

        // Empties the physics world (Engine.Reset); cameras and particle systems go with it.
        internal static void ResetState()
        {
            entries.Clear();
            pending.Clear();
            byCollider.Clear();
            grid.Clear();
            big.Clear();
            gridX0 = gridY0 = int.MaxValue;
            gridX1 = gridY1 = int.MinValue;
            bodies.Clear();
            touching.Clear();
            nextId = 0;
            Camera.ResetState();
            ParticleSystem.ResetState();
        }

        #region boxes and grid

        // The world box: the local box scaled by lossyScale, turned by the rotation, at the position.
        internal static void WorldBox(Collider collider, out Vector3 min, out Vector3 max)
        {
            Vector3 center, size;
            collider.LocalBox(out center, out size);
            Transform t = collider.transform;
            Vector3 s = t.lossyScale, p = t.position;
            Quaternion q = t.rotation;
            float cx = center.x * s.x, cy = center.y * s.y, cz = center.z * s.z;
            float hx = Math.Abs(size.x * s.x) * 0.5f, hy = Math.Abs(size.y * s.y) * 0.5f, hz = Math.Abs(size.z * s.z) * 0.5f;
            Vector3 c, e;
            if (q.x == 0f && q.y == 0f && q.z == 0f)
            {
                c = new Vector3(p.x + cx, p.y + cy, p.z + cz);
                e = new Vector3(hx, hy, hz);
            }
            else
            {
                float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
                float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
                float m00 = 1f - 2f * (yy + zz), m01 = 2f * (xy - wz), m02 = 2f * (xz + wy);
                float m10 = 2f * (xy + wz), m11 = 1f - 2f * (xx + zz), m12 = 2f * (yz - wx);
                float m20 = 2f * (xz - wy), m21 = 2f * (yz + wx), m22 = 1f - 2f * (xx + yy);
                c = new Vector3(p.x + m00 * cx + m01 * cy + m02 * cz, p.y + m10 * cx + m11 * cy + m12 * cz,
                    p.z + m20 * cx + m21 * cy + m22 * cz);
                e = new Vector3(Math.Abs(m00) * hx + Math.Abs(m01) * hy + Math.Abs(m02) * hz,
                    Math.Abs(m10) * hx + Math.Abs(m11) * hy + Math.Abs(m12) * hz,
                    Math.Abs(m20) * hx + Math.Abs(m21) * hy + Math.Abs(m22) * hz);
            }
            min = c - e;
            max = c + e;
        }

        static bool Live(Entry e)
        {
            Collider c = e.collider;
            return !(c == null) && c.enabled && c.gameObject.activeInHierarchy;
        }

        static int Cell(float v)
        {
            return (int)Math.Floor(Math.Clamp(v, -1e8f, 1e8f) / CellSize);
        }

        static long Key(int cx, int cy)
        {
            return ((long)cx << 32) | (uint)cy;
        }

        // Brings one collider's place in the grid up to date.
        static void Place(Entry e)
        {
            bool wasLive = e.live;
            e.live = Live(e);
            if (!e.live)
            {
                Unbucket(e);
                return;
            }
            WorldBox(e.collider, out e.min, out e.max);
            e.calm = wasLive && e.min == e.placedMin && e.max == e.placedMax ? e.calm + 1 : 0;
            e.placedMin = e.min;
            e.placedMax = e.max;
            int cx0 = Cell(e.min.x), cy0 = Cell(e.min.y), cx1 = Cell(e.max.x), cy1 = Cell(e.max.y);
            if (e.inGrid && cx0 == e.cx0 && cy0 == e.cy0 && cx1 == e.cx1 && cy1 == e.cy1)
                return;
            Unbucket(e);
            e.cx0 = cx0;
            e.cy0 = cy0;
            e.cx1 = cx1;
            e.cy1 = cy1;
            e.inGrid = true;
            gridX0 = Math.Min(gridX0, cx0);
            gridY0 = Math.Min(gridY0, cy0);
            gridX1 = Math.Max(gridX1, cx1);
            gridY1 = Math.Max(gridY1, cy1);
            e.big = (long)(cx1 - cx0 + 1) * (cy1 - cy0 + 1) > BigCells;
            if (e.big)
            {
                big.Add(e);
                return;
            }
            for (int x = cx0; x <= cx1; x++)
            {
                for (int y = cy0; y <= cy1; y++)
                {
                    List<Entry> cell;
                    if (!grid.TryGetValue(Key(x, y), out cell))
                        grid[Key(x, y)] = cell = new List<Entry>();
                    cell.Add(e);
                }
            }
        }

        static void Unbucket(Entry e)
        {
            if (!e.inGrid)
                return;
            e.inGrid = false;
            if (e.big)
            {
                big.Remove(e);
                return;
            }
            for (int x = e.cx0; x <= e.cx1; x++)
                for (int y = e.cy0; y <= e.cy1; y++)
                    grid[Key(x, y)].Remove(e);
        }

        // Every collider: dropped when destroyed, out of the grid while disabled or inactive, moved when
        // its box left its cells.
        static void Refresh()
        {
            frame++;
            pending.Clear();
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                Entry e = entries[i];
                e.body = null;
                if (e.live && e.calm >= CalmFrames && ((frame + e.id) & 15) != 0)
                    continue;
                if (e.collider == null)
                {
                    e.live = false;
                    Unbucket(e);
                    byCollider.Remove(e.collider);
                    entries[i] = entries[entries.Count - 1];
                    entries.RemoveAt(entries.Count - 1);
                    continue;
                }
                Place(e);
            }
        }

        // Colliders created since the last frame join the grid before a query.
        static void PlacePending()
        {
            foreach (Entry e in pending)
                if (!(e.collider == null))
                    Place(e);
            pending.Clear();
        }

        // The colliders in the grid cells that the x/y rectangle touches, each once.
        static List<Entry> Near(float x0, float y0, float x1, float y1)
        {
            found.Clear();
            stamp++;
            int cx0 = Math.Max(Cell(x0), gridX0), cy0 = Math.Max(Cell(y0), gridY0);
            int cx1 = Math.Min(Cell(x1), gridX1), cy1 = Math.Min(Cell(y1), gridY1);
            for (int x = cx0; x <= cx1; x++)
            {
                for (int y = cy0; y <= cy1; y++)
                {
                    List<Entry> cell;
                    if (grid.TryGetValue(Key(x, y), out cell))
                        AddFound(cell);
                }
            }
            AddFound(big);
            return found;
        }

        static void AddFound(List<Entry> list)
        {
            foreach (Entry e in list)
            {
                if (e.stamp != stamp)
                {
                    e.stamp = stamp;
                    found.Add(e);
                }
            }
        }

        static bool Overlap(Entry a, Entry b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y
                && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        static bool InMask(Entry e, int layerMask)
        {
            return (layerMask & (1 << e.collider.gameObject.layer)) != 0;
        }

        #endregion

        #region triggers

        // After Update: OnTriggerEnter / OnTriggerStay / OnTriggerExit(Collider other) to both objects of every
        // pair of overlapping live colliders where one is a trigger and one belongs to a Rigidbody (on its
        // object or above it). A pair ends also when a side is disabled, deactivated or destroyed.
        internal static void StepTriggers()
        {
            Refresh();
            List<Entry> moving = new List<Entry>();
            bodies.RemoveAll(b => b == null);
            foreach (Rigidbody body in bodies)
                if (body.gameObject.activeInHierarchy)
                    Collect(body.transform, body, moving);

            Dictionary<long, Entry[]> now = new Dictionary<long, Entry[]>();
            foreach (Entry a in moving)
            {
                foreach (Entry b in Near(a.min.x - Margin, a.min.y - Margin, a.max.x + Margin, a.max.y + Margin))
                {
                    if (b == a || (b.body != null && b.body == a.body) || !(a.collider.isTrigger || b.collider.isTrigger) || !Live(b))
                        continue;
                    if (b.body == null)
                        WorldBox(b.collider, out b.min, out b.max);
                    if (!Overlap(a, b))
                        continue;
                    long key = a.id < b.id ? Key(a.id, b.id) : Key(b.id, a.id);
                    if (!now.ContainsKey(key))
                        now[key] = new Entry[] { a, b };
                }
            }

            List<Entry[]> exits = new List<Entry[]>(), enters = new List<Entry[]>(), stays = new List<Entry[]>();
            foreach (KeyValuePair<long, Entry[]> pair in touching)
                if (!now.ContainsKey(pair.Key))
                    exits.Add(pair.Value);
            foreach (KeyValuePair<long, Entry[]> pair in now)
                (touching.ContainsKey(pair.Key) ? stays : enters).Add(pair.Value);
            touching = now;
            foreach (Entry[] pair in exits)
                SendPair(pair, "OnTriggerExit");
            foreach (Entry[] pair in enters)
                SendPair(pair, "OnTriggerEnter");
            foreach (Entry[] pair in stays)
                SendPair(pair, "OnTriggerStay");
        }

        // The live colliders of a body: on its object and below, down to any other body.
        static void Collect(Transform t, Rigidbody body, List<Entry> moving)
        {
            List<Component> components = t.gameObject.components;
            foreach (Component c in components)
                if (c is Rigidbody && c != body)
                    return;
            foreach (Component c in components)
            {
                Entry e;
                if (!(c is Collider) || !byCollider.TryGetValue((Collider)c, out e))
                    continue;
                Place(e);
                if (e.live)
                {
                    e.body = body;
                    moving.Add(e);
                }
            }
            foreach (Transform child in t)
                Collect(child, body, moving);
        }

        static void SendPair(Entry[] pair, string message)
        {
            Tell(pair[0], pair[1], message);
            Tell(pair[1], pair[0], message);
        }

        static void Tell(Entry to, Entry other, string message)
        {
            GameObject go = to.collider.gameObject;
            if (!(go == null) && go.activeInHierarchy)
                Engine.Send(go, message, other.collider);
        }

        #endregion

        #region queries

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        // The nearest collider on layerMask that the ray meets within maxDistance (triggers included). As in
        // Unity, a collider that the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (!(length > 0f))
                return false;
            Vector3 d = direction * (1f / length);
            PlacePending();
            stamp++;
            Entry best = null;
            float bestT = maxDistance;
            // Walk the grid cells that the ray crosses in x and y, nearest first.
            int cx = Cell(origin.x), cy = Cell(origin.y);
            int stepX = d.x > 0f ? 1 : -1, stepY = d.y > 0f ? 1 : -1;
            float nextX = d.x == 0f ? float.PositiveInfinity : ((cx + (d.x > 0f ? 1 : 0)) * CellSize - origin.x) / d.x;
            float nextY = d.y == 0f ? float.PositiveInfinity : ((cy + (d.y > 0f ? 1 : 0)) * CellSize - origin.y) / d.y;
            float deltaX = CellSize / Math.Abs(d.x), deltaY = CellSize / Math.Abs(d.y);
            foreach (Entry e in big)
                TestRay(e, origin, d, layerMask, ref best, ref bestT);
            // Like the other searches, the ray reaches Margin further: the cells within m of each cell it crosses,
            // all of them at first, then the row or column that each step adds.
            int m = (int)Math.Ceiling(Margin / CellSize);
            int x0 = cx - m, y0 = cy - m, x1 = cx + m, y1 = cy + m;
            while (true)
            {
                if ((d.x >= 0f && cx - m > gridX1) || (d.x <= 0f && cx + m < gridX0) || (d.y >= 0f && cy - m > gridY1) || (d.y <= 0f && cy + m < gridY0))
                    break;
                for (int x = x0; x <= x1; x++)
                {
                    for (int y = y0; y <= y1; y++)
                    {
                        List<Entry> cell;
                        if (grid.TryGetValue(Key(x, y), out cell))
                            foreach (Entry e in cell)
                                TestRay(e, origin, d, layerMask, ref best, ref bestT);
                    }
                }
                float leave = Math.Min(nextX, nextY);
                if (float.IsPositiveInfinity(leave) || !(leave <= maxDistance) || (best != null && bestT <= leave))
                    break;
                if (nextX < nextY)
                {
                    cx += stepX;
                    nextX += deltaX;
                    x0 = x1 = cx + stepX * m;
                    y0 = cy - m;
                    y1 = cy + m;
                }
                else
                {
                    cy += stepY;
                    nextY += deltaY;
                    y0 = y1 = cy + stepY * m;
                    x0 = cx - m;
                    x1 = cx + m;
                }
            }
            if (best == null)
                return false;
            hitInfo = new RaycastHit(best.collider, origin + d * bestT, bestT);
            return true;
        }

        static void TestRay(Entry e, Vector3 origin, Vector3 d, int layerMask, ref Entry best, ref float bestT)
        {
            if (e.stamp == stamp)
                return;
            e.stamp = stamp;
            if (!Live(e) || !InMask(e, layerMask))
                return;
            WorldBox(e.collider, out e.min, out e.max);
            float near, far;
            if (Slab(origin, d, e.min, e.max, out near, out far) && near >= 0f && near <= bestT && (best == null || near < bestT))
            {
                best = e;
                bestT = near;
            }
        }

        // Where the line origin + d t is inside the box: t from near to far.
        static bool Slab(Vector3 origin, Vector3 d, Vector3 min, Vector3 max, out float near, out float far)
        {
            near = float.NegativeInfinity;
            far = float.PositiveInfinity;
            return Axis(origin.x, d.x, min.x, max.x, ref near, ref far) && Axis(origin.y, d.y, min.y, max.y, ref near, ref far)
                && Axis(origin.z, d.z, min.z, max.z, ref near, ref far) && near <= far && far >= 0f;
        }

        static bool Axis(float origin, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0f)
                return origin >= min && origin <= max;
            float a = (min - origin) / d, b = (max - origin) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return true;
        }

        // Every collider (not on the Ignore Raycast layer) that a sphere of radius swept from origin along
        // direction, without end, touches; those it touches at the start have distance 0.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float length = direction.magnitude;
            if (!(length > 0f))
                return hits.ToArray();
            Vector3 d = direction * (1f / length);
            PlacePending();
            List<Entry> candidates;
            if (Math.Abs(d.x) < 1e-6f && Math.Abs(d.y) < 1e-6f)
                candidates = Near(origin.x - radius - Margin, origin.y - radius - Margin, origin.x + radius + Margin, origin.y + radius + Margin);
            else
                candidates = Near(float.NegativeInfinity, float.NegativeInfinity, float.PositiveInfinity, float.PositiveInfinity);
            foreach (Entry e in candidates)
            {
                if (!Live(e) || e.collider.gameObject.layer == IgnoreRaycastLayer)
                    continue;
                WorldBox(e.collider, out e.min, out e.max);
                float t;
                if (SweepTouches(origin, d, radius, e, out t))
                    hits.Add(new RaycastHit(e.collider, t == 0f ? new Vector3(0f, 0f, 0f) : Closest(origin + d * t, e), t));
            }
            return hits.ToArray();
        }

        // The distance from the sphere's centre to the box shrinks, then grows, along the sweep: find where
        // it first comes within radius.
        static bool SweepTouches(Vector3 origin, Vector3 d, float radius, Entry e, out float t)
        {
            Vector3 r = new Vector3(radius, radius, radius);
            float lo, hi;
            t = 0f;
            if (!Slab(origin, d, e.min - r, e.max + r, out lo, out hi))
                return false;
            lo = Math.Max(lo, 0f);
            if (Gap(origin + d * lo, e) <= radius)
            {
                t = lo;
                return true;
            }
            float a = lo, b = hi;
            for (int i = 0; i < 60; i++)
            {
                float m1 = a + (b - a) / 3f, m2 = b - (b - a) / 3f;
                if (Gap(origin + d * m1, e) <= Gap(origin + d * m2, e))
                    b = m2;
                else
                    a = m1;
            }
            if (Gap(origin + d * a, e) > radius)
                return false;
            float outside = lo, inside = a;
            for (int i = 0; i < 40; i++)
            {
                float m = (outside + inside) * 0.5f;
                if (Gap(origin + d * m, e) <= radius)
                    inside = m;
                else
                    outside = m;
            }
            t = inside;
            return true;
        }

        static Vector3 Closest(Vector3 p, Entry e)
        {
            return new Vector3(Math.Clamp(p.x, e.min.x, e.max.x), Math.Clamp(p.y, e.min.y, e.max.y), Math.Clamp(p.z, e.min.z, e.max.z));
        }

        static float Gap(Vector3 p, Entry e)
        {
            return (p - Closest(p, e)).magnitude;
        }

        // For ParticleSystem.StepAll: objects of live colliders (not on self) whose box comes within reach of
        // from in x and y and meets the cone of coneDegrees around direction.
        internal static List<GameObject> InCone(Vector3 from, Vector3 direction, float reach, float coneDegrees, GameObject self)
        {
            List<GameObject> result = new List<GameObject>();
            PlacePending();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = length > 0f ? direction.x / length : 0f, dy = length > 0f ? direction.y / length : 0f;
            float cos = (float)Math.Cos(coneDegrees * 0.5f * Math.PI / 180.0);
            float sin = (float)Math.Sin(coneDegrees * 0.5f * Math.PI / 180.0);
            float r = reach + Margin;
            foreach (Entry e in Near(from.x - r, from.y - r, from.x + r, from.y + r))
            {
                if (!Live(e))
                    continue;
                GameObject go = e.collider.gameObject;
                if (go == self || result.Contains(go))
                    continue;
                WorldBox(e.collider, out e.min, out e.max);
                float nx = Math.Clamp(from.x, e.min.x, e.max.x) - from.x, ny = Math.Clamp(from.y, e.min.y, e.max.y) - from.y;
                if (nx * nx + ny * ny > reach * reach)
                    continue;
                // A corner of the box lies within the half-angle, or an edge of the cone runs through the box (as
                // one does when the box is wider than the cone there, or holds from).
                bool meets = RayMeets(from, dx * cos - dy * sin, dx * sin + dy * cos, e)
                    || RayMeets(from, dx * cos + dy * sin, dy * cos - dx * sin, e);
                for (int k = 0; k < 4 && !meets; k++)
                {
                    float vx = ((k & 1) == 0 ? e.min.x : e.max.x) - from.x, vy = ((k & 2) == 0 ? e.min.y : e.max.y) - from.y;
                    meets = vx * dx + vy * dy >= (float)Math.Sqrt(vx * vx + vy * vy) * cos;
                }
                if (meets)
                    result.Add(go);
            }
            return result;
        }

        // Whether the ray from the point from along (dx, dy) passes through the box in x and y.
        static bool RayMeets(Vector3 from, float dx, float dy, Entry e)
        {
            float near, far;
            return Slab(new Vector3(from.x, from.y, (e.min.z + e.max.z) * 0.5f), new Vector3(dx, dy, 0f), e.min, e.max, out near, out far);
        }

        #endregion
    }
}
