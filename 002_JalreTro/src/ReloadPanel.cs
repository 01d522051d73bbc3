/*
 * A panel with close and reload buttons. Each time it opens it plays a tip sound, and the reload
 * button stays disabled until the clip has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReloadPanel : MonoBehaviour
{
    public Button close;
    public Button reload;

    public Sprite reloadEnable;
    public Sprite reloadDisable;

    public AudioClip audioClip;

    // Use this for initialization
    void Start()
    {
        close.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
         
        reload.onClick.AddListener(() => {
            var curState = StateManager.Instance.GetState();
            // Reload acts only on map states, and the panel is hidden before OnReload runs; for
            // any other state the click does nothing and the panel stays open.
            if (curState is MapStateBase) {

                gameObject.SetActive(false);
                ((MapStateBase)curState).OnReload();
            }
             
        });

    }

    private void OnEnable()
    {
        
        reload.interactable = false;

        // Needs an AudioSource on this object and an assigned audioClip. Deactivating the panel
        // stops the coroutine, so reopening it replays the clip and disables reload again.
        StartCoroutine(tipAudioPlay());


    }

    IEnumerator tipAudioPlay() {

        GetComponent<AudioSource>().clip = audioClip;
        GetComponent<AudioSource>().Play();
        

        // The wait uses scaled time, so a timeScale of zero keeps reload disabled.
        yield return new WaitForSeconds(audioClip.length);

        reload.interactable = true;
    }

    void OnDestroy(){
        close.onClick.RemoveAllListeners();
        reload.onClick.RemoveAllListeners();
    }
}
