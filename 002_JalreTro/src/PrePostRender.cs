/*
 * Calls the ZetArrangerRegistrator's PreRender just before the camera carrying this component
 * renders.
 */
using UnityEngine;

public class PrePostRender : MonoBehaviour 
{
    protected void OnPreRender()
    {
        RegisterManager.Instance.GetComponent<ZetArrangerRegistrator>().PreRender();
    }

    protected void OnPostRender()
    {
    }
}
