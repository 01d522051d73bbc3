/// <summary>
/// A dialog that always reports itself open, so it marks a running building session and ends that
/// session when closed.
/// </summary>
public class CompositorFakeDialog : GuiDialogBase
{
    protected Compositor m_Compositor;

    public void SetCompositor(Compositor c)
    {
        m_Compositor = c;
    }

    public override void CloseDialog()
    {
        if (m_Compositor.IsOpened())
        {
            m_Compositor.StopCompositor();
        }
    }

    public override bool IsDialogOpened()
    {
        return true;
    }
}
