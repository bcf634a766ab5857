using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs before the first scene loads so the GameManager and UpgradeMenu scenes are present when
/// starting from any built scene.
/// </summary>
public static class Preloader
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void ExecuteOnLoad()
    {
        // Scenes with NOLOAD in their name opt out of preloading.
        if (SceneManager.GetActiveScene().name.Contains("NOLOAD"))
            return;

        if (GameManager.Instance == null)
        {
            Debug.Log("Loading preload scene.");
            // This is here to avoid loading the preload scene when switching back to the preload scene in the editor.
            if (SceneManager.GetActiveScene().name == "GameManager")
            {
                Debug.LogWarning("Skipping preload on preload scene.");
                return;
            }

            // If scene is not included in the build then its build index is negative.
            if (SceneManager.GetActiveScene().buildIndex < 0)
            {
                Debug.LogWarning("This scene was not added to the build. Skipping preload.");
                return;
            }
            // The additive load only completes on the next frame, so the unload queued after it
            // runs later; objects the scene makes persistent are assumed to survive it.
            SceneManager.LoadScene("GameManager", LoadSceneMode.Additive);
            SceneManager.UnloadSceneAsync("GameManager");
        }

        // The upgrade check returns early on its own guards, which also skips nothing after it
        // since it is last.
        if (UpgradeManager.Instance == null)
        {
            Debug.Log("Loading upgrade scene.");
            // This is here to avoid loading the preload scene when switching back to the preload scene in the editor.
            if (SceneManager.GetActiveScene().name == "UpgradeMenu")
            {
                Debug.LogWarning("Skipping preload on preload scene.");
                return;
            }

            // If scene is not included in the build then its build index is negative.
            if (SceneManager.GetActiveScene().buildIndex < 0)
            {
                Debug.LogWarning("This scene was not added to the build. Skipping preload.");
                return;
            }            
            SceneManager.LoadScene("UpgradeMenu", LoadSceneMode.Additive);
            SceneManager.UnloadSceneAsync("UpgradeMenu");
        }
    }
}
