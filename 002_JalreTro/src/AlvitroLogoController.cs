/*
 * Shows alvitroKey and the buy object only while this object's world x lies outside the range -35
 * to -10, and hides them while x is inside it.
 */
using UnityEngine;

public class AlvitroLogoController : MonoBehaviour
{
    private float min = -35;
    private float max = -10;

    public GameObject alvitroKey;
    public GameObject buyObject;

    /// <summary>
    /// Holds the last applied state, so Update touches the objects only when x crosses a bound.
    /// </summary>
    private bool showFlag;
    // Start is called before the first frame update
    void Start()
    {
        if(gameObject.transform.position.x < min || transform.position.x > max) {
            showFlag = true;
            alvitroKey.SetActive(true);
            // A scale of 1 shows the buy object and a scale of 0 hides it, while the object itself
            // stays active.
            buyObject.transform.localScale = new Vector2(1,1);
        }
        else {
            showFlag = false;
            alvitroKey.SetActive(false);
            buyObject.transform.localScale = new Vector2(0,0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.transform.position.x < min || transform.position.x > max)
        {
            if (showFlag == false)
            {
                alvitroKey.SetActive(true);
                showFlag = true;
                buyObject.transform.localScale = new Vector2(1, 1);
            }

            

        }

        // Both comparisons are strict, so at exactly -35 or -10 neither block runs and the
        // previous state is kept.
        if (gameObject.transform.position.x > min && transform.position.x < max)
        {
            
            if (showFlag == true)
            {
                alvitroKey.SetActive(false);
                showFlag = false;
                buyObject.transform.localScale = new Vector2(0, 0);
            }
        }
    }
}
