/// <summary>
/// When snapped to the holder whose transform is named SHTransKabliukas, the towel shows opened; on
/// any other holder it shows folded.
/// </summary>
public class TowelSnapper : Snapper
{
    public override void OnSnappedSilent(SnapperHolder snapperHolder)
    {
        base.OnSnappedSilent(snapperHolder);
        bool hang = snapperHolder.GetSnapperHolderTransformName() == "SHTransKabliukas";
        this.Run(delegate (Towel t)
        {
            t.SetVisualPacked(!hang);
        });
    }
}
