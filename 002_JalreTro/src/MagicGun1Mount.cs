/*
 * Runs the zig-zag effect while the arms-up mount is in use. Pressing or silently mounting turns
 * it on, and releasing or unmounting turns it off. On release the effect stops before the base
 * handling, and on press it starts after.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class MagicGun1Mount : ArmsUpMount
{
    [SerializeField]
    protected RandomZigZagReturnHub m_ZigZag;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        ToggleAnim(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        ToggleAnim(false);
        base.ActionUp(mousePosition);
    }

    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);
        ToggleAnim(true);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        ToggleAnim(false);
    }

    protected void ToggleAnim(bool anim)
    {
        m_ZigZag.Active(anim);
    }
}
