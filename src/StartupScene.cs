/*
 * On Awake, counts the currently loaded scenes named MainMenu into a local counter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupScene : MonoBehaviour
{
    void Awake()
    {
        int countLoaded = 0;
        foreach (Scene scene in SceneManager.GetAllScenes())
        {
            if (scene.name == "MainMenu")
            {
                countLoaded++;
            }
        }        
    }
}
