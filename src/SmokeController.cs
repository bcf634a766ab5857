/*
 * On start, hides this smoke object and its air pusher when Random.value exceeds 0.35, about 65%
 * of the time, unless neverDisable is set.
 */
using UnityEngine;

public class SmokeController : MonoBehaviour
{

    public GameObject airPusher;

    public bool neverDisable;

    private void Start()
    {
        if (Random.value > .35f && !neverDisable)
        {
            gameObject.SetActive(false);
            airPusher.SetActive(false);
        }
    }

}
