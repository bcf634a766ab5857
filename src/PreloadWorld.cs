/*
 * The first time a layer-8 collider enters, the named scene is loaded additively. Pausing is
 * blocked during the load, and the game manager's finished-loading event is raised afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PreloadWorld : MonoBehaviour
{
    private bool isTriggered = false;

    public string sceneToLoad;

    private void OnTriggerEnter(Collider other)
    {
        if (isTriggered)
            return;

        if (other.gameObject.layer == 8)
        {
            StartCoroutine(LoadNewWorld());
            // Once set, later entries start no second load.
            isTriggered = true;
        }
    }


    IEnumerator LoadNewWorld()
    {
        GameState.Instance.currentState = GameState.gameState.CantPause;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // The event is raised 0.1 seconds after the load reports done.
        yield return new WaitForSeconds(0.1f);

        GameManager.Instance.onNewSceneFinishedLoading.Invoke();


    }
}
