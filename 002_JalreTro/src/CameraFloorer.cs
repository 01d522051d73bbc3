/*
 * Holds one rectangle per floor and the index of the current floor, and clamps camera and point
 * positions against the current floor. The horizontal camera limit uses the view's half-width,
 * initial orthographic size times aspect ratio, adjusted by a soft offset while dragging and a
 * hard offset when settling. Switching floors also updates the floor-lock GUI element from the
 * lock components under that floor's transform.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class CameraFloorer : AdvancedMonoBehaviour
{
    [SerializeField] protected List<Rect> m_FloorRects;
    [SerializeField] protected float m_SoftOffset;
    [SerializeField] protected float m_HardOffset;
    private int m_CurrentFloor = 0;
    public int GetCurrentFloor() { return m_CurrentFloor; }

    public void SwitchToFloor(int floor)
    {
        // Out-of-range floors are clamped to the first or last rectangle, so callers read
        // GetCurrentFloor afterwards for the floor actually used.
        m_CurrentFloor = Mathf.Clamp(floor, 0, m_FloorRects.Count - 1);
        RefreshFloorSituation();
    }

    public void RefreshFloorSituation()
    {
        bool lockedi = false;
		StaticRunChilds<FloorLockType>(FloorsManager.Instance.GetFloorTransforms()[m_CurrentFloor], (l) =>
        {
			// Each lock child overwrites the flag, so the last one visited decides the status.
			lockedi = l.IsLocked();
        });
        GuiElementsManager.Instance.SetElementStatus("SelectGame", "Floorer", lockedi);
    }

    public Rect GetCurrentFloorRect() { return m_FloorRects[GetCurrentFloor()]; }
    public Rect GetFloorRect(int i) { return m_FloorRects[i]; }
    public void SetFloorRect(int floor, Rect rect) { m_FloorRects[floor] = rect; }
    
    public float LimitedXByCurFloor(float x, float borderMin, float borderMax)
    {
        Rect rect = GetCurrentFloorRect();
        x = Mathf.Clamp(x, rect.xMin + borderMin, rect.xMax - borderMax);
        return x;
    }

    public float LimitedYByCurFloor(float x, float y, float borderMin, float borderMax)
    {
        Rect rect = GetCurrentFloorRect();
        float minY = rect.yMin, maxY = rect.yMax;
        // Height bounds from a child entity for the current floor, evaluated at the given x,
        // replace the rectangle's yMin and yMax. If several entities match, the last one visited
        // wins.
        RunChilds<CameraFloorerEntity>((c) => 
        {
            if(GetCurrentFloor() == c.GetFloor())
            {
                minY = c.GetMin(x);
                maxY = c.GetMax(x);
            }
        });
        y = Mathf.Clamp(y, minY + borderMin, maxY - borderMax);
        return y;
    }

    public bool CanMoveToFloor(int floor) { return floor >= 0 && floor < m_FloorRects.Count; }

    public Vector3 LimitPositionForCamera(Vector3 pos, bool soft)
    {
        float aspectRatio = CameraControll.Instance.GetAspectRation();
		float size = CameraControll.Instance.GetInitialOrthoSize();
        // Example: floor x 0, width 40, size 5 and aspect 2 give a half-width of 10. With a soft
        // offset of 1 the camera centre stays between 9 and 31, so the view can overshoot each
        // edge by one unit.
        if(pos.x - size * aspectRatio + (soft ? m_SoftOffset : m_HardOffset) < m_FloorRects[m_CurrentFloor].x)
        {
            pos.x = m_FloorRects[m_CurrentFloor].x + size * aspectRatio - (soft ? m_SoftOffset : m_HardOffset);
        }

        if(pos.x + size * aspectRatio - (soft ? m_SoftOffset : m_HardOffset) > m_FloorRects[m_CurrentFloor].x + m_FloorRects[m_CurrentFloor].width)
        {
            pos.x = m_FloorRects[m_CurrentFloor].x + m_FloorRects[m_CurrentFloor].width - size * aspectRatio + (soft ? m_SoftOffset : m_HardOffset);
        }

		return pos;
    }

    public bool IsOutOfScreen(Vector3 pos)
    {
        float aspectRatio = CameraControll.Instance.GetAspectRation();
		// Uses the current orthographic size and no offset, unlike LimitPositionForCamera.
		float size = CameraControll.Instance.GetOrthoSize();
        if(pos.x - size * aspectRatio < m_FloorRects[m_CurrentFloor].x)
        {
            return true;
        }

        if(pos.x + size * aspectRatio > m_FloorRects[m_CurrentFloor].x + m_FloorRects[m_CurrentFloor].width)
        {
            return true;
        }

		return false;
    }

    public int GetFloorByPosition(Vector3 position)
    {
        float minDist = float.MaxValue;
        // Returns the floor whose centre y is nearest. Ties keep the lower index, and an empty
        // list gives 0.
        int resultFloor = 0;
        for(int i = 0;i < m_FloorRects.Count; i++)
        {
            float currentY = m_FloorRects[i].center.y;
            float currentDist = Mathf.Abs(position.y - currentY);
            if(currentDist < minDist)
            {
                minDist = currentDist;
                resultFloor = i;
            }
        }
        return resultFloor;
    }
}
