/*
 * Removes its whole GameObject as soon as it starts in play mode, so it remains only while
 * editing.
 */
using UnityEngine;

public class MapDestroyOnPlay : MonoBehaviour
{
    private void Start()
    {
        if(Application.isPlaying)
        {
            DestroyImmediate(gameObject);
        }
    }
}
