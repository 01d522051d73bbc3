/*
 * Moves characterGo far off to the left while the app is out of focus, and back when focus
 * returns.
 */
using UnityEngine;

public class alvitroCharacterControl : MonoBehaviour
{
    public GameObject characterGo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnApplicationFocus(bool focus)
    {
        if(!focus) {
            Debug.Log("alvitro app quit true");
            // Only x really changes, to -1006 here and -6 when focused; y and z are copied from
            // this object's own localPosition, not from characterGo's.
            characterGo.transform.localPosition = new Vector3(-1006f,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
        } else {
            characterGo.transform.localPosition = new Vector3(-6f,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
            Debug.Log("alvitro app quit false");
        }
    }

}
