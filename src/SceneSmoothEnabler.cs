/*
 * Activates a scene's objects gradually. LoadTheScene switches on the holder objects, then walks
 * allGos, a list filled beforehand by GetAllGos, enabling its entries with short awaited pauses
 * between batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class SceneSmoothEnabler : MonoBehaviour
{
    public List<GameObject> holders;

    [SerializeField]
    public List<GameObject> allGos = new List<GameObject>();

    public void LoadTheScene()
    {
        foreach (GameObject g in holders)
        {
            g.SetActive(true);
        }

        LoadSmoothGos();
    }

    public void GetAllGos()
    {
        var outList = new List<GameObject>();
        foreach (GameObject g in holders)
        {
            // Passing true includes inactive children, and the result also contains the holder's
            // own Transform.
            foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
            {
                outList.Add(t.gameObject);
            }
        }
        allGos = outList;

    }

    public void ShowAllGos()
    {
        foreach (GameObject g in holders)
        {
            foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.SetActive(true);
            }
        }

    }

    public void HideAllGos()
    {
        foreach (GameObject g in holders)
        {
            foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    async void LoadSmoothGos()
    {
        for (int i = 0; i < allGos.Count; i++)
        {
            if (allGos[i] == null) continue;
            allGos[i].SetActive(true);

            // Pauses after indices 0, 10, 20 and so on, so with 25 entries the first is enabled
            // alone and then ten come between each pause. A null entry is skipped together with
            // any pause that would fall on its index.
            if (i % 10 == 0)
            {
                await Task.Delay(10);
            }

        }
    }
}
