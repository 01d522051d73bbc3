/*
 * Sets the camera's orthographic size every frame from the camera's local position. Each child
 * CameraZoomerEntity reports how close that position is to its segment, and only the closest one
 * adds its zoom size to the initial size. The camera's local scale follows the ratio of the new
 * size to the initial size. OnZooming runs only on frames where the size actually changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraZoomer : CameraZoomerBase
{
    /// <summary>
    /// Filled once in Awake from child objects, so entities added later are never consulted.
    /// </summary>
    protected List<CameraZoomerEntity> m_Zooms = new List<CameraZoomerEntity>();

    protected float m_PrevOrthoSize;

    protected void Awake()
    {
        RunChilds<CameraZoomerEntity>((z) => { m_Zooms.Add(z); });
        // Seeds the last applied size, so the first Update rescales and notifies only if the
        // position-based size differs from the current one.
        m_PrevOrthoSize = GetComponent<CameraControllBase>().GetOrthoSize();
    }

    protected virtual void Update()
    {
        UpdateOrthoByPosition();
    }

    public void UpdateOrthoByPosition()
    {
        var cl = GetComponent<CameraControllBase>();
        var cam = cl.GetCamera();
        var p = cam.transform.localPosition;
        var curOrthoSize = GetOrthoSize(p);

        if (curOrthoSize != m_PrevOrthoSize)
        {
            cam.orthographicSize = curOrthoSize;

            // Example: initial size 5 and new size 7.5 give factor 1.5, so the camera transform is
            // scaled by 1.5 on x and y.
            var factor = curOrthoSize / cl.GetInitialOrthoSize();

            cam.transform.localScale = new Vector3(factor, factor, 1f);

            m_PrevOrthoSize = curOrthoSize;

            OnZooming();
        }
    }

    public float GetOrthoSize(Vector2 position)
    {
        var maxFactor = 0f;
        var size = 1f;

        for (var i = 0; i < m_Zooms.Count; i++)
        {
            var fact = m_Zooms[i].GetFactor(position);
            if (fact > maxFactor)
            {
                maxFactor = fact;
                size = m_Zooms[i].GetSize();
            }
        }

        // Example: factors 0.4 (size 2) and 0.7 (size 1) pick the second entity, so the result is
        // initial + 0.7. With no entity above 0, the result is the initial size.
        return GetComponent<CameraControllBase>().GetInitialOrthoSize() + maxFactor * size;
    }
}
