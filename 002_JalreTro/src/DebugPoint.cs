/*
 * Draws a green wire sphere of radius 0.1 at this object in the editor.
 */
using UnityEngine;

public class DebugPoint : MonoBehaviour
{
    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position,0.1f );
    }
}
