/*
 * Sits next to a renderer and keeps the listed behaviours enabled only while that renderer is seen
 * by a camera, so off-screen simulations and animations cost nothing. The engine sends
 * OnBecameVisible and OnBecameInvisible; scripts also call them directly to force a state for a
 * while (see DynamicVerletSystem.SafeRunForSystem). Until the first message the object counts as
 * visible and the behaviours keep their own state.
 */
using UnityEngine;

public class EnableOnVisible : MonoBehaviour
{
    [SerializeField]
    protected Behaviour[] m_Behaviours = new Behaviour[0];

    protected bool m_Visible = true;

    public bool IsVisible()
    {
        return m_Visible;
    }

    public void OnBecameVisible()
    {
        SetVisible(true);
    }

    public void OnBecameInvisible()
    {
        SetVisible(false);
    }

    protected void SetVisible(bool visible)
    {
        m_Visible = visible;
        foreach (Behaviour b in m_Behaviours)
        {
            if (b != null)
            {
                b.enabled = visible;
            }
        }
    }
}
