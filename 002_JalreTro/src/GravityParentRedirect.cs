/*
 * Holds inspector data only: a redirect transform, the NoLeveathate flag and a bottom type that is
 * Body by default.
 */
using UnityEngine;

public class GravityParentRedirect : AdvancedMonoBehaviour
{
    public Transform m_RedirectTransform;
    public bool NoLeveathate;
    public ObjectBottomType m_BottomType = ObjectBottomType.Body;
}
