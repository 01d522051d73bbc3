/*
 * Default hit target: ignores hits and always reports itself available.
 */
using UnityEngine;

public class UniversalToolHitTarget : MonoBehaviour
{
    virtual public void Hit(Vector3 position)
    {
    }

    virtual public bool IsAvailable()
    {
        return true;
    }
}
