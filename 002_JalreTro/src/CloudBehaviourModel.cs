/*
 * Behaviour model that uses the standard dragging model on input and a zig-zag model after the
 * drag.
 */
using UnityEngine;

public class CloudBehaviourModel : BehaviourModelBase {

    public CloudBehaviourModel() {
        Add("InputDown", typeof(StandardDraggingPlacementModel), null);
        Add("PostDrag", typeof(StandardZigZagPlacementModel), null);
    }
}
