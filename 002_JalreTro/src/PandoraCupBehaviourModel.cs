/*
 * Gives a cup a drag model for the "InputDown" state. When that model is constructed, it tells the
 * cup's animator, its balloons and the scene's PandoraCupInstanceCreator that the cup was taken.
 * Only after that does the normal dragging setup run.
 */
using UnityEngine;

public class PandoraCupBehaviourModel : StandardDynamicBehaviourModel
{
    public PandoraCupBehaviourModel() : base()
    {
        Add("InputDown", typeof(PandoraCupDragPLacementModel));
    }
}

public class PandoraCupDragPLacementModel : StandardDraggingPlacementModel
{
    public override void Construct()
    {
        Run<PandoraCupAnimator>((a) => { a.Taken(); });
        Run<PandoraCupBaloons>((a) => { a.Taken(); });

        // Searches the whole scene; if no creator is present, only the cup's own components are
        // notified.
        PandoraCupInstanceCreator c = Object.FindObjectOfType<PandoraCupInstanceCreator>();
        if(c!=null)
        {
            c.Taken(m_Parent.GetParentObject());
        }

        base.Construct();
    }
}
