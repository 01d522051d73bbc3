/*
 * The registry of dragging placement models, where Positioning shifts all of them by one
 * displacement.
 */
using UnityEngine;

public class DragObjectsRegistrator : RegisterManagerModuleBase<StandardDraggingPlacementModel> {
    public void Positioning(Vector2 displace) {
        foreach (StandardDraggingPlacementModel obj in m_ObjectsDic.Values) {
            obj.Displace(displace);
        }
    }
}
