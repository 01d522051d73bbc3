/*
 * Finds a ground point to place an object against by casting rays from a start point to the left,
 * right and up, each direction switched on by its own flag. GetOffshorePosition tries the fixed
 * start point first and casts again from the second point only when the first finds nothing. Only
 * colliders on the "Ground" layer within 100 units count, and the nearest hit wins. The outputs
 * are written only on success, so on false the caller's finalPosition and finalCollider keep their
 * old values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class GravityOffshore : MonoBehaviour
{
    public bool m_MoveLeviathan;
    public bool m_Left = true;
    public bool m_Right = true;
    public bool m_Up = true;

    public virtual bool GetOffshorePosition(Vector2 offshorePositionFixed, Vector2 offshorePositionNotFixed, ref Vector2 finalPosition, ref Collider2D  finalCollider)
    {
        bool result = GetOffshorePosition_Internal(offshorePositionFixed, ref finalPosition, ref finalCollider);

        if (!result)
            result = GetOffshorePosition_Internal(offshorePositionNotFixed, ref finalPosition, ref finalCollider);

        return result;
    }

    // true - if there means something to apply
    protected virtual bool GetOffshorePosition_Internal(Vector2 offshorePosition,  ref Vector2 finalPosition, ref Collider2D finalCollider)
    {

        // points and colliders are filled in step, so the same index always refers to one hit.
        List<Vector2> points = new List<Vector2>();
        List<Collider2D> colliders = new List<Collider2D>();

        int _mask = LayerMask.GetMask("Ground");

        if (m_Left)
        {
            RaycastHit2D point = Physics2D.Raycast(offshorePosition, Vector2.left, 100, _mask);
            if (point.collider != null)
            {
                points.Add(point.point);
                colliders.Add(point.collider);
            }
        }

        if (m_Right)
        {
            RaycastHit2D point = Physics2D.Raycast(offshorePosition, Vector2.right, 100, _mask);
            if (point.collider != null)
            {
                points.Add(point.point);
                colliders.Add(point.collider);
            }
        }

        if (m_Up)
        {
            RaycastHit2D point = Physics2D.Raycast(offshorePosition, Vector2.up, 100, _mask);
            if (point.collider != null)
            {
                points.Add(point.point);
                colliders.Add(point.collider);
            }
        }

        if (points.Count == 0)
            return false;

        int closest = 0;

        for (int i = 0; i < points.Count; i++)
        {
            // Strict less-than keeps the earlier hit on a tie, and the checks run left, right, up.
            // A left hit at 3 units loses to an up hit at 2, but two hits at 3 units give the left
            // one.
            if (Vector2.Distance(offshorePosition, points[i]) < Vector2.Distance(offshorePosition, points[closest]))
            {
                closest = i;
            }
        }

        finalPosition = points[closest];
        finalCollider = colliders[closest];

        return true;
    }
}
