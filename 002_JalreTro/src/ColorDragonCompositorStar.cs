/*
 * One progress star, shown or hidden by activating its object.
 */
using UnityEngine;

public class ColorDragonCompositorStar : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_OnOffGameObject;

    public void SetOn(bool e)
    {
        m_OnOffGameObject.gameObject.SetActive(e);
    }
}
