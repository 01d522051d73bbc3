/*
 * Keeps a uniform grid over the rectangle between the Min and Max transforms. Each cell maps a
 * body type to the bodies whose cell range covers it, so point and overlap queries test only
 * bodies in the cells involved. Adding or removing bodies and zones marks body types as dirty in
 * m_Rezoning, and DoZonesCovering later recomputes which bodies of those types touch each zone and
 * calls Cover on them. A separate registry of bodies is run once per AdvancedTime frame from
 * FixedUpdate. A static debug-flag list is filled from a serialized asset on deserialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class work for collision in square. Don't use variables or private functions.
/// </summary>
[ExecuteInEditMode]
public class PhysicsBroadphase : AdvancedMonoBehaviour, ISerializationCallbackReceiver
{
    public static PhysicsBroadphase Instance;
    /// <summary>
    /// Together with m_BodiesList this forms the fixed-step registry: the set rejects duplicates
    /// quickly and the list gives an index order for the update loop.
    /// </summary>
    protected HashSet<PhysicsBody> m_BodiesHashSet = new HashSet<PhysicsBody>();
    protected List<PhysicsBody> m_BodiesList = new List<PhysicsBody>();
    // Settings
    [SerializeField] protected Transform Min;
    [SerializeField] protected Transform Max;
    [SerializeField] protected int DivisionsX;
    [SerializeField] protected int DivisionsY;
    /// <summary>
    /// Static, so every instance and scene reads the same list; it stays null until some instance
    /// deserializes with m_DebugingFlagsObject assigned.
    /// </summary>
    public static List<PhysicsBroadphaseDebugFlags> m_DebugingFlags;
    [SerializeField] protected DataPhysicsDebugingFlags m_DebugingFlagsObject;
    // Private
    protected Vector2 m_StartPosition;
    /// <summary>
    /// Cells per world unit on each axis, computed in Awake; multiplying an offset from
    /// m_StartPosition by it gives a cell index.
    /// </summary>
    protected Vector2 m_Dif;
    /// <summary>
    /// Indexed [x, y]. A cell gets a set for a body type only the first time a body of that type is
    /// added there, so a missing key means no body of that type was ever stored in that cell.
    /// </summary>
    protected Dictionary<PhysicsBodyType, HashSet<PhysicsBody>>[,] m_Grid;
    protected List<PhysicsSimulationZone> m_Zones = new List<PhysicsSimulationZone>();
    /// <summary>
    /// Body types whose zone coverage is stale and must be recomputed by DoZonesCovering.
    /// </summary>
    protected HashSet<PhysicsBodyType> m_Rezoning = new HashSet<PhysicsBodyType>();
    /// <summary>
    /// Last AdvancedTime frame for which bodies were processed, so FixedUpdate runs them at most
    /// once per frame value.
    /// </summary>
    protected int m_LastFrame;


    #region Serialization callback for share debug flags betweenscenes
    /// <summary>
    /// Assigns the asset's list reference to the static field, so every reader shares that same
    /// list object rather than a copy.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (m_DebugingFlagsObject != null)
        {
            m_DebugingFlags = m_DebugingFlagsObject.m_DebugingFlags;
        }
    }
    public void OnBeforeSerialize()
    {
    }
    #endregion

    public static List<PhysicsBroadphaseDebugFlags> GetDebugFlags()
    {

        return m_DebugingFlags;
    }

    #region Inits and resets
    protected void Awake()
    {
        this.InstanceStart(ref Instance);
        // Initialize broadphase map
        m_StartPosition = Min.position;
        Vector3 dif = Max.position - Min.position;
        // For Min at (0,0), Max at (100,50) and 10 by 5 divisions, m_Dif is (0.1, 0.1), which
        // gives one cell every 10 units.
        m_Dif = new Vector2(DivisionsX / dif.x, DivisionsY / dif.y);
        m_Grid = new Dictionary<PhysicsBodyType, HashSet<PhysicsBody>>[DivisionsX, DivisionsY];
        for (int i = 0; i < DivisionsX; ++i)
        {
            for (int j = 0; j < DivisionsY; ++j)
            {
                m_Grid[i, j] = new Dictionary<PhysicsBodyType, HashSet<PhysicsBody>>();
            }
        }
    }
    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }
    #endregion


    /// <summary>
    /// Convert unity position to int2 of broadphase grid.
    /// </summary>
    public Int2 Convert(Vector2 v)
    {
        // Truncates toward zero, then clamps, so points outside the grid land in the nearest edge
        // cell. With the example grid, (37, 12) maps to (3, 1) and (-5, 60) maps to (0, 4).
        Int2 res = new Int2((int) ((v.x - m_StartPosition.x) * m_Dif.x),
                                (int) ((v.y - m_StartPosition.y) * m_Dif.y));
        if (res.x < 0) res.x = 0;
        if (res.y < 0) res.y = 0;
        if (res.x >= DivisionsX) res.x = DivisionsX - 1;
        if (res.y >= DivisionsY) res.y = DivisionsY - 1;
        return res;
    }


    #region Registration
    /// <summary>
    /// Adds a body to broadphase to divide it into the corresponding boxes.
    /// </summary>
    public void Add(PhysicsBody r)
    {
        // The body's GetMin and GetMax are used as cell coordinates. The body is inserted into
        // every cell of that inclusive rectangle, so a body spanning 3 by 2 cells is stored six
        // times.
        Int2 min = r.GetMin();
        Int2 max = r.GetMax();
        PhysicsBodyType type = r.GetBodyType();
        for (int i = min.x; i <= max.x; ++i)
        {
            for (int j = min.y; j <= max.y; ++j)
            {
                Dictionary<PhysicsBodyType, HashSet<PhysicsBody>> dict = m_Grid[i, j];
                HashSet<PhysicsBody> bodies = null;
                dict.TryGetValue(type, out bodies);
                if (bodies == null)
                {
                    bodies = new HashSet<PhysicsBody>();
                    dict[type] = bodies;
                }
                bodies.Add(r);
            }
        }
        // Only marks the type; zones are not updated until DoZonesCovering runs.
        RezoneByType(r.GetBodyType());
    }
    /// <summary>
    /// Remove a body from broadphase.
    /// </summary>
    public void Remove(PhysicsBody r)
    {
        // Uses the body's current cell range, so that range must match the one used when the body
        // was added; the type indexer throws if a cell has never held this type.
        Int2 min = r.GetMin();
        Int2 max = r.GetMax();
        PhysicsBodyType type = r.GetBodyType();
        for (int i = min.x;i <= max.x; ++i)
        {
            for (int j = min.y; j <= max.y; ++j)
            {
                HashSet<PhysicsBody> bodies = m_Grid[i, j][type];
                bodies.Remove(r);
            }
        }

        // Remove from zone
        foreach (PhysicsSimulationZone zone in m_Zones)
        {
            if (zone.GetBodyType() == type)
            {
                Int2 zMin = zone.GetMin();
                Int2 zMax = zone.GetMax();
                // Inclusive overlap of cell rectangles: body cells x 2..4 and zone cells x 4..6
                // overlap on column 4.
                if (min.x <= zMax.x && max.x >= zMin.x && min.y <= zMax.y && max.y >= zMin.y)
                {
                    r.Cover(false, zone);
                }
                // Dropped from both activity sets, so a later covering pass won't call Cover on a
                // body that has left the broadphase.
                zone.GetNewactivities().Remove(r);
                zone.GetOldActivities().Remove(r);
            }
        }
        RezoneByType(r.GetBodyType());
    }
    protected void RezoneByType(PhysicsBodyType type)
    {
        m_Rezoning.Add(type);
    }
    protected void DoZonesCovering()
    {
        // Does nothing unless some type was marked dirty. All dirty types are cleared after one
        // pass, whichever zones they belonged to.
        if (m_Rezoning.Count > 0)
        {
            for (int i = m_Zones.Count - 1; i >= 0; --i)
            {
                PhysicsSimulationZone zone = m_Zones[i];
                PhysicsBodyType type = zone.GetBodyType();
                if (m_Rezoning.Contains(type))
                {
                    HashSet<PhysicsBody> newActivities = zone.GetNewactivities();
                    // Rebuilt from scratch: every body of the zone's type found in the zone's
                    // cells that also passes Collides with the zone.
                    newActivities.Clear();
                    Int2 zMin = zone.GetMin();
                    Int2 zMax = zone.GetMax();
                    for (int x = zMin.x; x <= zMax.x; ++x)
                    {
                        for (int y = zMin.y; y <= zMax.y; ++y)
                        {
                            HashSet<PhysicsBody> bodies = null;
                            m_Grid[x, y].TryGetValue(type, out bodies);
                            if (bodies != null)
                            {
                                foreach (PhysicsBody rect in bodies)
                                {
                                    if (rect.Collides(zone))
                                    {
                                        newActivities.Add(rect);
                                    }
                                }
                            }
                        }
                    }
                    HashSet<PhysicsBody> oldActivitiesToDesactivate = zone.GetOldActivities();
                    // After this step, the old set holds only bodies that were covered on the last
                    // pass but no longer are; the set is modified in place.
                    oldActivitiesToDesactivate.ExceptWith(newActivities);
                    // Desactivate the bodies that lost the activity
                    foreach (PhysicsBody rect in oldActivitiesToDesactivate)
                    {
                        rect.Cover(false, zone);
                    }
                    // Cover(true) is applied from a separate copy, so the loop doesn't enumerate
                    // the zone's own set while Cover runs. Every body still inside receives
                    // Cover(true) again on each pass, not only the newly entered ones.
                    HashSet<PhysicsBody> newActivitiesToActivate = new HashSet<PhysicsBody>();
                    // Activate the bodies inside the zone
                    foreach (PhysicsBody rect in newActivities)
                    {
                        newActivitiesToActivate.Add(rect);
                    }
                    foreach (PhysicsBody rect in newActivitiesToActivate)
                    {
                        rect.Cover(true, zone);
                    }
                    // Runs after both Cover passes, which read the two sets.
                    zone.SwapActivities();
                }
            }
            m_Rezoning.Clear();
        }
    }
    #endregion


    #region Zoning
    /// <summary>
    /// Returns the zone when it was newly added, and null for a null or already registered zone.
    /// Coverage is computed at once, which also handles any other types already marked dirty.
    /// </summary>
    public PhysicsSimulationZone AddSimulationZone(PhysicsSimulationZone zone)
    {
        if (zone != null && !m_Zones.Contains(zone))
        {
            m_Zones.Add(zone);
            RezoneByType(zone.GetBodyType());
            DoZonesCovering();
            return zone;
        }
        return null;
    }
    public void RemoveSimulationZone(PhysicsSimulationZone zone)
    {
        if (m_Zones.Contains(zone))
        {
            m_Zones.Remove(zone);
            PhysicsBodyType type = zone.GetBodyType();
            Int2 min = zone.GetMin();
            Int2 max = zone.GetMax();
            // Every body of the zone's type stored in the zone's cells gets Cover(false), whether
            // or not it collided with the zone. A body spanning several of these cells gets the
            // call once per cell.
            for (int i = min.x; i <= max.x; ++i)
            {
                for (int j = min.y; j <= max.y; ++j)
                {
                    HashSet<PhysicsBody> bodies = null;
                    m_Grid[i, j].TryGetValue(type, out bodies);
                    if (bodies != null)
                    {
                        foreach (PhysicsBody rect in bodies)
                        {
                            rect.Cover(false, zone);
                        }
                    }
                }
            }
            // The zone is already out of m_Zones, so this only affects other zones of the same
            // type on the next covering pass.
            RezoneByType(type);
        }
    }
    #endregion


    #region Process
    /// <summary>
    /// Looks only in the single cell holding pos, clamped to the grid, so a point outside the grid
    /// is tested against the edge cell's bodies; Collides(pos) then makes the exact test.
    /// </summary>
    public List<PhysicsBody> Ray(Vector2 pos, PhysicsBodyType type)
    {
        List<PhysicsBody> res = new List<PhysicsBody>();
        Int2 cell = Convert(pos);
        HashSet<PhysicsBody> bodies = null;
        m_Grid[cell.x, cell.y].TryGetValue(type, out bodies);
        if (bodies != null)
        {
            foreach (PhysicsBody rect in bodies)
            {
                if (!res.Contains(rect))
                {
                    if (rect.Collides(pos))
                    {
                        res.Add(rect);
                    }
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Get list of bodies wich collide with param parameter. Warning! Not sorted.
    /// </summary>
    public HashSet<PhysicsBody> GetCollisions(PhysicsBody r, PhysicsBodyType type)
    {
        // Bodies already accepted are skipped when met in another cell, while bodies that failed
        // Collides are tested again in each shared cell. The query body itself is excluded.
        HashSet<PhysicsBody> bodies = new HashSet<PhysicsBody>();
        Int2 min = r.GetMin();
        Int2 max = r.GetMax();
        for (int i = min.x; i <= max.x; ++i)
        {
            for (int j = min.y; j <= max.y; ++j)
            {
                HashSet<PhysicsBody> bodiesAux = null;
                m_Grid[i, j].TryGetValue(type, out bodiesAux);
                if (bodiesAux != null)
                {
                    foreach (PhysicsBody rect in bodiesAux)
                    {
                        if (rect != r)
                        {
                            if (!bodies.Contains(rect))
                            {
                                if (rect.Collides(r))
                                {
                                    bodies.Add(rect);
                                }
                            }
                        }
                    }
                }
            }
        }
        return bodies;
    }
    public List<PhysicsBody> GetCollisionsList(PhysicsBody r, PhysicsBodyType type)
    {
        List<PhysicsBody> res = new List<PhysicsBody>();
        // Holds the same bodies as GetCollisions, in arbitrary order, copied into a new list.
        res.AddRange(GetCollisions(r, type).ToArray());
        return res;
    }
    /// <summary>
    /// Scans every cell and type and merges the results, so the cost grows with the grid size
    /// rather than the number of bodies.
    /// </summary>
    public HashSet<PhysicsBody> GetAllRegisteredBodies()
    {
        HashSet<PhysicsBody> res = new HashSet<PhysicsBody>();
        for (int x = 0; x < DivisionsX; ++x)
        {
            for (int y = 0; y < DivisionsY; ++y)
            {
                foreach (PhysicsBodyType type in m_Grid[x, y].Keys)
                {
                    foreach (PhysicsBody rect in m_Grid[x, y][type])
                    {
                        res.Add(rect);
                    }
                }
            }
        }
        return res;
    }
    #endregion


    #region Physics processing
    protected void FixedUpdate()
    {
        // Runs bodies only when AdvancedTime reports a new frame, so several FixedUpdate calls
        // with the same frame value process the bodies once.
        int currentFrame = AdvancedTime.Instance.GetFrame();
        if (currentFrame != m_LastFrame)
        {
            // Iterates backwards, so a body removed during FixedProcess doesn't shift the indices
            // still to be visited.
            for (int i = m_BodiesList.Count - 1; i >= 0; --i)
            {
                m_BodiesList[i].FixedProcess();
            }
            m_LastFrame = currentFrame;
        }
    }
    public void AddFixedProcess(PhysicsBody b)
    {
        // The set's Add result guards against duplicates, so a body appears in the list only once.
        if (m_BodiesHashSet.Add(b))
        {
            m_BodiesList.Add(b);
        }
    }
    public void RemoveFixedProcess(PhysicsBody b)
    {
        if (m_BodiesHashSet.Remove(b))
        {
            m_BodiesList.Remove(b);
        }
    }
    #endregion
}
