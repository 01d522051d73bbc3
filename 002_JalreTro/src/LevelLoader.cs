/*
 * Loads the inspector-named scene additively in a coroutine that starts after the first frame
 * ends. Activation is held until loading reaches 0.9, and then Unity is allowed to activate the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    [SerializeField]
    protected string m_SceneName;
    protected AsyncOperation m_Op;

    void Start()
    {
        StartCoroutine(AsynchronousLoad(m_SceneName));
    }

    IEnumerator AsynchronousLoad(string scene)
    {
        yield return new WaitForEndOfFrame();

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        // While activation is held, progress stops at 0.9, which is the value the loop waits for.
        // isDone turns true only after activation.
        ao.allowSceneActivation = false;
 
        while (!ao.isDone)
        {
            if(Mathf.Approximately(ao.progress, 0.9f))
            {
                ao.allowSceneActivation = true;
            }

            yield return null;
        }
    }

    protected void Update()
    {
    }
}
