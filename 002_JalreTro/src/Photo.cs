#if UNITY_EDITOR
using Sirenix.OdinInspector;
#endif
using UnityEngine;

public class Photo : MonoBehaviour
{
    void Start()
    {
    }
}
