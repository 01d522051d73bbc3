/*
 * Works out where a dropped or levitated object comes to rest and which transform it attaches to.
 * Both entry points start from the object's position clamped to the current floor. They probe the
 * given mask at that point or by a downward ray, and fall back to FindGround on GroundOffshore
 * colliders when nothing is hit. CalcLeftRight measures the solid horizontal span of the hit
 * polygon at the contact height, and CalcFinalPosition fits the object's bottom into that span.
 * CalcZet reads depth from the collider's plane. The parent is a GravityParentRedirect target when
 * the collider has one, otherwise the floor's dynamic-object root.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GravityManager : AdvancedMonoBehaviour
{
    public static GravityManager Instance;

    [SerializeField] protected Transform m_SelectorEdgeTransform;

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }
    
    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public enum Dirrection
    {
        Left,
        Right
    }

    public float GetMinimumDistance(List<RaycastHit2D> rays)
    {
        return rays.Min(x=>x.distance);
    }

    /// <summary>
    /// On an empty list the predicate never runs, so the result is a default hit with no collider.
    /// A non-empty list returns the first ray at the minimum distance.
    /// </summary>
    public RaycastHit2D GetMinimumDistanceRay(List<RaycastHit2D> rays)
    {
        return rays.FirstOrDefault(x => x.distance == GetMinimumDistance(rays));
    }
    
    /// <summary>
    /// Start point for every search: the model's transform position after LimitPositionByRect.
    /// </summary>
    public Vector3 GetStartPosition(PlacementModelBase pModel, bool leviathan = false, ObjectBottomType bottomType = ObjectBottomType.Ground)
    {
        Vector3 startPosition = pModel.GetTransform().position;
        startPosition = LimitPositionByRect(pModel, startPosition, leviathan, bottomType);
        return startPosition;
    }
    
    /// <summary>
    /// Shifts p by the object's bottom offset and drag displacement, then clamps it to the current
    /// floor. Half the bottom width is the side margin, and the y margin gets the leviathan height
    /// only when leviathan is set. Without an ObjectBottom the margins stay 0.1 in x and 0 in y.
    /// </summary>
    public Vector3 LimitPositionByRect(PlacementModelBase pModel, Vector3 p, bool leviathan, ObjectBottomType bottomType)
    {

        Vector2 border=new Vector2(0.1f, 0f);
        pModel.Run<ObjectBottom>(b =>
        {
            p += b.GetOffset(bottomType);
            p += b.GetDragBottomDisplacement();
            border.x = b.GetWidth(bottomType) * 0.5f;
            if (leviathan)
            {
                border.y = b.GetLeviathanHeight();
            }
        });
        // x is clamped first so that the y limit is looked up at the clamped x. The last argument
        // is border.y + 0.2, so it is 0.2 without levitation.
        p.x = CameraControll.Instance.GetComponent<CameraFloorer>().LimitedXByCurFloor(p.x, border.x, border.x);
        p.y = CameraControll.Instance.GetComponent<CameraFloorer>()
            .LimitedYByCurFloor(p.x, p.y, 0.1f, border.y + 0.2f);
        return p;
    }

    /// <summary>
    /// Working state of one landing search: the contact point, the solid span Left..Right in world
    /// x at that height, the depth Zet, the hit collider and any offshore component found.
    /// </summary>
    public class GravityResult
    {
        public Vector2 Position2d;
        public float Left;
        public float Right;
        public float Zet;
        public Collider2D Collider;
        public GravityOffshore Offshore;
    }
    
    /// <summary>
    /// One x interval between neighbouring edge crossings, in the polygon's point space. Solid
    /// marks whether probes at its middle hit the result collider on the Ground layer.
    /// </summary>
    public class GravityRange
    {
        public float Left;
        public float Right;
        public bool Solid;
    }

    /// <summary>
    /// Fallback when the given mask finds nothing. It looks for a GroundOffshore collider at or
    /// below the start point and asks its GravityOffshore for the landing point and collider.
    /// result.Offshore is always written, possibly as null. Position2d and Collider change only on
    /// success, and a failure is logged.
    /// </summary>
    private void FindGround(PlacementModelBase pModel, GravityResult result, ObjectBottomType bottomType)
    {
        var p = GetStartPosition(pModel, false, bottomType);

        int maskForOffshore = LayerMask.GetMask("GroundOffshore");
        Vector2 overlapPoint=Vector2.zero;
        Vector2 rayPoint=Vector2.zero;
        Collider2D overlapCollider = null;
        GravityOffshore overlapGo=null;
        var overlap = Physics2D.OverlapPoint(p, maskForOffshore);
        if (overlap != null)
        {
            overlapPoint = p;
            overlapCollider=overlap;
            overlapGo=overlap.GetComponent<GravityOffshore>();
        }
        else
        {
            // The ray reaches 100 units down. Only this branch sets rayPoint, so a direct overlap
            // passes Vector2.zero as the ray point.
            var ray = Physics2D.Raycast(p, -Vector2.up, 100, maskForOffshore);
            if (ray.collider != null)
            {
                overlapPoint = ray.point;
                overlapCollider = ray.collider;
                overlapGo = overlapCollider.GetComponent<GravityOffshore>();
                rayPoint = overlapPoint;
                // The contact point is clamped as for a Ground bottom, while rayPoint keeps the
                // raw hit.
                overlapPoint = LimitPositionByRect(pModel, overlapPoint, false, ObjectBottomType.Ground);

            }

        }
       
        result.Offshore = overlapGo;
        if (overlapCollider != null)
        {
            Vector2 p2d = Vector2.zero;
            Collider2D out_collider = null;
            if (overlapGo.GetOffshorePosition(overlapPoint, rayPoint, ref p2d, ref out_collider))
            {
                result.Position2d = p2d;
                result.Collider = out_collider;
            }
            else
            {
                string message = overlapGo.name + " " + rayPoint + " ";
                if (pModel != null && pModel.GetTransform() != null)
                {
                    message += " " + pModel.GetTransform().name;
                }
                AnalyticsManager.LogException(new System.Exception("Offshore pos count == 0"), message);
            }
        }
    }

    /// <summary>
    /// A direct hit at the start point wins; otherwise the first collider within 100 units straight
    /// down is used. A hit on the GroundOffshore layer has its collider nulled but keeps
    /// Position2d, and callers treat a null collider as no ground.
    /// </summary>
    public GravityResult GetInitialLandingPoint(Vector3 startPosition, LayerMask data)
    {
        GravityResult result = new GravityResult();
        var maskToGround = data;
        var overlap = Physics2D.OverlapPoint(startPosition, maskToGround);
        if (overlap != null)
        {
            result.Position2d = startPosition;
            result.Collider = overlap;
        }
        else
        {
            var ray = Physics2D.Raycast(startPosition, -Vector2.up, 100, maskToGround);
            if (ray.collider != null)
            {
                result.Position2d = ray.point;
                result.Collider = ray.collider;
            }
        }

        if (result.Collider != null)
        {
            if (LayerMask.LayerToName(result.Collider.gameObject.layer) == "GroundOffshore")
            {
                result.Collider = null;
            }
        }
        return result;
    }

    public GravityResult GetInitialLandingPoint(StandardDynamicPlacementModel pModel, LayerMask data, ObjectBottomType bottomType)
    {
        var p = GetStartPosition(pModel, false, bottomType);
        return GetInitialLandingPoint(p, data);
    }

    /// <summary>
    /// The better-position search runs only for a collider found directly that has
    /// GravityBetterFallPosition and no GroundSubLayer. It never runs after the FindGround
    /// fallback.
    /// </summary>
    public GravityFinalPosition GetGravityFallPosition(StandardDynamicPlacementModel pModel, LayerMask data)
    {
        var p = GetStartPosition(pModel, false, ObjectBottomType.Ground);
        GravityResult result = GetInitialLandingPoint(p, data);
        bool canCheckBetterPosition = true;
        if (result.Collider == null)
        {
            FindGround(pModel, result, ObjectBottomType.Ground);
            canCheckBetterPosition = false;
        }
        else
        {
            canCheckBetterPosition = result.Collider.GetComponent<GroundSubLayer>() == null;
            if(canCheckBetterPosition)
                canCheckBetterPosition = result.Collider.GetComponent<GravityBetterFallPosition>() != null;
        }
        
        // Left and Right must be set before CalcFinalPosition can score candidates.
        CalcLeftRight(result);

        if (canCheckBetterPosition)
        {
            GravityBetterFallPosition better = result.Collider.GetComponent<GravityBetterFallPosition>();
            // Skipped when the contact point lies within 0.01 in y of the start point.
            if (canCheckBetterPosition && Mathf.Abs(p.y - result.Position2d.y) > 0.01f)
            {
                Collider2D collider = result.Collider;
                Vector2 sourcePosition = result.Position2d;
                // minDist is how far fitting into the solid span would move the object sideways. A
                // value of 0.01 or less means no search is needed.
                float minDist = Mathf.Abs(CalcFinalPosition(result, pModel, ObjectBottomType.Ground).x - sourcePosition.x);
                if (minDist > 0.01f)
                {
                    // Probes Step, 2*Step and so on below the contact, up to Count-1 probes. It
                    // stops at a probe without ground or, with UseOnlyThisCollider, at a probe on
                    // another collider. Example: Count 4 and Step 0.5 try 0.5, 1.0 and 1.5 below.
                    for (int i = 1; i < better.Count; i++)
                    {
                        Vector2 tP = sourcePosition + new Vector2(0, -better.Step * i);
                        tP = LimitPositionByRect(pModel, tP, false, ObjectBottomType.Ground);
                        GravityResult tR = GetInitialLandingPoint(tP, data);
                        if (tR.Collider == null || (better.UseOnlyThisCollider && tR.Collider != collider))
                        {
                            break;
                        }

                        CalcLeftRight(tR);
                        float dist = Mathf.Abs(CalcFinalPosition(tR, pModel, ObjectBottomType.Ground).x -
                                               sourcePosition.x);
                        // Keeps the probe whose final x lies closest to the original contact x,
                        // and stops once the gap falls below 0.01.
                        if (dist < minDist)
                        {
                            result = tR;
                            minDist = dist;
                            if (minDist < 0.01f)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        // A collider with GroundSubLayer runs its own span computation using the object's
        // ObjectBottom.
        var groundSubLayer = result.Collider != null ? result.Collider.GetComponent<GroundSubLayer>() : null;
        if (groundSubLayer != null)
        {
            groundSubLayer.CalcLeftRight(result, pModel.GetTransform().GetComponent<ObjectBottom>());
        }

        CalcZet(result);
        GravityFinalPosition fp = new GravityFinalPosition();
        fp.Collider = result.Collider;
        fp.ColliderPosition = result.Position2d;

        fp.Parent = result.Collider != null ? result.Collider.transform : null;
        GravityParentRedirect gPR = fp.Parent != null ? fp.Parent.GetComponent<GravityParentRedirect>() : null;
        if (gPR != null)
        {
            fp.Parent = gPR.m_RedirectTransform;
        }
        else
        {  
            // The floor index found at the contact point picks an entry of m_FloorDynamicObjects.
            int floor=CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(result.Position2d);
            fp.Parent = DestinationManager.Instance.m_FloorDynamicObjects[floor];
        }
        // The candidates above were compared with the Ground bottom, but the final position uses
        // Body unless a redirect names another bottom type.
        ObjectBottomType bType = ObjectBottomType.Body;
        if (gPR != null)
            bType = gPR.m_BottomType;
        fp.Position = CalcFinalPosition(result, pModel, bType);
        return fp;
    }

    /// <summary>
    /// Turns a contact point into an object position. y drops by the bottom offset's y, and x is
    /// clamped so the bottom's width fits in Left..Right, or centred when it cannot fit. x then
    /// moves by the offset's x. Example: Left 0, Right 4, width 2 and contact x 3.5 give x 3 before
    /// the offset, while width 5 gives 2.
    /// </summary>
    protected Vector3 CalcFinalPosition(GravityResult result, PlacementModelBase pModel, ObjectBottomType bottomType)
    {
        Vector3 position = new Vector3(result.Position2d.x, result.Position2d.y, result.Zet);
        pModel.Run<ObjectBottom>(b =>
        {
            Vector3 bottomDelta = b.GetOffset(bottomType);
            position.y -= bottomDelta.y;
            float width = b.GetWidth(bottomType);
            float hwidth = width * 0.5f;
            float range = result.Right - result.Left;
            if (width > range)
            {
                position.x = 0.5f * (result.Right + result.Left);
            }
            else
            {
                if (position.x - hwidth < result.Left)
                {
                    position.x = result.Left + hwidth;
                }

                if (position.x + hwidth > result.Right)
                {
                    position.x = result.Right - hwidth;
                }
            }
            position.x -= bottomDelta.x;
        });
        return position;
    }

    /// <summary>
    /// At the contact height, every edge whose y range (widened by 0.02 each way) contains the
    /// contact y adds its crossing x. The sorted crossings form intervals that are tested for
    /// solidity, and neighbours with equal solidity are merged. The solid interval with an end
    /// nearest the contact x is kept. The collider must be a PolygonCollider2D, or the cast throws.
    /// </summary>
    protected void CalcLeftRight(GravityResult result)
    {
        if (result == null)
        {
            AnalyticsManager.LogException(new System.Exception("GravityManager result == null"), string.Empty);
        }
        var pCollider = (PolygonCollider2D) result.Collider;
        if (pCollider == null)
        {
            AnalyticsManager.LogException(new System.Exception("GravityManager.CalcLeftRight collider == null"),"Position "+result.Position2d);
            result.Left = -1.7014117e+38f;
            result.Right = 1.7014117e+38f;
            return;
        }
        var points = pCollider.points;
        Vector3 offset = pCollider.transform.position;
        // Only the transform position is subtracted to reach the space of the polygon points.
        var position = result.Position2d - (Vector2) offset;
        var list = new List<float>();
        for (int i = 0; i < points.Length; i++)
        {
            var p0 = points[i];
            var p1 = points[(i + 1) % points.Length];

            // Each edge is ordered bottom to top so that the interpolation below runs upward.
            if (p0.y > p1.y)
            {
                var t = p0;
                p0 = p1;
                p1 = t;
            }

            // The widening lets a contact exactly at a vertex count. A horizontal edge at the
            // contact height then gives t = 0.5 and adds its midpoint x.
            p0.y -= 0.02f;
            p1.y += 0.02f;

            if (p0.y <= position.y && position.y <= p1.y)
            {
                float range = p1.y - p0.y;
                var t = Mathf.Clamp((position.y - p0.y) / range, 0, 1);
                var p = p0 + t * (p1 - p0);
                list.Add(p.x);
            }
        }

        list.Sort((a, b) => a.CompareTo(b));

        var ranges = new List<GravityRange>();

        // n crossings make n-1 intervals, so fewer than two crossings leave no interval.
        for (int i = 0; i < list.Count - 1; i++)
        {
            var range = new GravityRange();
            range.Left = list[i];
            range.Right = list[i + 1];
            ranges.Add(range);
        }

        int mask = LayerMask.GetMask("Ground");
        foreach (var range in ranges)
        {
            var p = new Vector2((range.Left + range.Right) * 0.5f, position.y);
            // Three probes 0.02 apart keep the test working when the midpoint sits on a boundary.
            var overlapDown = Physics2D.OverlapPoint(p + new Vector2(0, -0.02f) + (Vector2) offset, mask);
            var overlapCenter = Physics2D.OverlapPoint(p + (Vector2) offset, mask);
            var overlapTop = Physics2D.OverlapPoint(p + new Vector2(0, 0.02f) + (Vector2) offset, mask);

            range.Solid = overlapDown == result.Collider || overlapCenter == result.Collider ||
                          overlapTop == result.Collider;
        }
        
        // i-- rechecks the merged range against its new neighbour. Example: solid, solid, empty
        // becomes solid, empty.
        for (int i = 0; i < ranges.Count-1; i++)
        {
            var firstRange=ranges[i];
            var secondRange=ranges[i+1];
            if (firstRange.Solid == secondRange.Solid)
            {
                ranges.RemoveAt(i+1);
                firstRange.Right = secondRange.Right;
                i--;
            }
        }

        GravityRange nearest=null;
        float nearestDist = float.MaxValue;
        // Distance goes to either end, so the contact may lie inside or outside the chosen
        // interval.
        foreach (var range in ranges)
        {
            if (range.Solid)
            {
                float dist = Mathf.Abs(range.Right - position.x);
                if (dist < nearestDist)
                {
                    nearestDist = dist;
                    nearest = range;
                }

                dist = Mathf.Abs(range.Left - position.x);
                if (dist < nearestDist)
                {
                    nearestDist = dist;
                    nearest = range;
                }
            }
        }

        if (nearest != null)
        {
            // Adding the offset turns the local x values back into world x.
            result.Left = nearest.Left + offset.x;
            result.Right = nearest.Right + offset.x;
        }
        else
        {
            // When there is no solid interval, these fixed constants become the bounds.
            result.Left = -1.7014117e+38f;
            result.Right = 1.7014117e+38f;
        }
    }

    /// <summary>
    /// Depth is where a ray along +z, starting at z = -100 over the contact point, meets the plane
    /// through the collider's transform that faces its rotated forward axis. With no rotation this
    /// is just the transform's z.
    /// </summary>
    protected void CalcZet(GravityResult result)
    {
        if (result.Collider == null)
            return;
        var cTransform = result.Collider.transform;
        var normal = cTransform.rotation * new Vector3(0, 0, 1);
        Plane plane = new Plane();

        plane.SetNormalAndPosition(normal, cTransform.position);
        var mouseRay = new Vector3(result.Position2d.x, result.Position2d.y, -100);
        Ray ray = new Ray();
        ray.origin = mouseRay;
        ray.direction = new Vector3(0, 0, 1);

        float distance;
        plane.Raycast(ray, out distance);
        result.Zet = ray.GetPoint(distance).z;
    }
    
    /// <summary>
    /// Runs the same ground search with the Body bottom and the leviathan height in the clamp. The
    /// object keeps the clamped start x and y and sits at the ground depth minus 4. Only an
    /// offshore whose m_MoveLeviathan is set fits it into the span and clamps it again.
    /// </summary>
    public GravityFinalPosition GetLeviathationPosition(StandardDynamicPlacementModel pModel, LayerMask data)
    {
        var p = GetStartPosition(pModel, true, ObjectBottomType.Body);
        GravityResult result = GetInitialLandingPoint(p, data);
        if (result.Collider == null)
        {
            FindGround(pModel, result, ObjectBottomType.Body);
        }

        var groundSubLayer = result.Collider != null ? result.Collider.GetComponent<GroundSubLayer>() : null;
        if (groundSubLayer != null)
        {
            groundSubLayer.CalcLeftRight(result, pModel.GetTransform().GetComponent<ObjectBottom>());
        }
        CalcZet(result);

        GravityFinalPosition finalPosition = new GravityFinalPosition();

        finalPosition.Collider = result.Collider;

        if (result.Offshore != null && result.Offshore.GetComponent<GravityOffshore>().m_MoveLeviathan)
        {
            // Only this branch uses Left and Right, so a plain collider gets CalcLeftRight here.
            if (groundSubLayer != null)
            {
                groundSubLayer.CalcLeftRight(result, pModel.GetTransform().GetComponent<ObjectBottom>());
            }
            else
            {
                CalcLeftRight(result);
            }

            finalPosition.Position = CalcFinalPosition(result, pModel, ObjectBottomType.Body);
            finalPosition.Position.z -= 4f;
            finalPosition.Position = LimitPositionByRect(pModel, finalPosition.Position, true, ObjectBottomType.Body);
        }
        else
        {
            // y is lowered by the Body bottom offset, as CalcFinalPosition would do.
            finalPosition.Position = GameObjectHelper.SetZ(p, result.Zet - 4f);
            pModel.Run<ObjectBottom>(b=>
            {
                finalPosition.Position.y -= b.GetOffset(ObjectBottomType.Body).y;
            });
        }
        

        if (result.Collider != null)
        {
            finalPosition.Parent = result.Collider.transform;
        }

        // The redirect check runs only when a collider gave a parent. The redirect and the floor
        // fallback work as in GetGravityFallPosition, but the bottom type is not changed.
        GravityParentRedirect gPR = null;
        if(finalPosition.Parent!=null)
         gPR = finalPosition.Parent.GetComponent<GravityParentRedirect>();
        if (gPR != null)
        {
            finalPosition.Parent = gPR.m_RedirectTransform;
        }
        else
        {  
            int floor=CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(result.Position2d);
            finalPosition.Parent = DestinationManager.Instance.m_FloorDynamicObjects[floor];
        }
        return finalPosition;
    }
    

    public class GravityFinalPosition
    {
        public Vector3 Position;
        public Transform Parent;
        public Collider2D Collider;
        public Vector2 ColliderPosition;
    }
}
