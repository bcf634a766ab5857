/*
 * Announces a scene change through GameManager events. It fires the load event and records the
 * target level name, then a coroutine fires the finished event 0.3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchWorld : MonoBehaviour
{

    public string sceneToLoad;


    public void SwitchNewWorld()
    {
        GameManager.Instance.onNewSceneLoaded.Invoke();
        GameManager.Instance.currentLevelName = sceneToLoad;
        StartCoroutine(WaitSceneFullyLoad());
    }

    IEnumerator WaitSceneFullyLoad()
    {
        yield return new WaitForSeconds(0.3f);
        GameManager.Instance.onNewSceneFinished.Invoke();
    }
}
