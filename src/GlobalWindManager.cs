/*
 * Applies a global wind to the player on each physics step. A zero direction hides the wind
 * particles and applies nothing; otherwise this object follows the player, faces the wind and
 * pushes the player's rigidbody.
 */
using UnityEngine;

public class GlobalWindManager : MonoBehaviour
{
    public static GlobalWindManager Instance { get; private set; }
    public Vector3 globalWindDir = new Vector3(0, 0, 0);
    public float globalWindStrength = 1;
    public GameObject psWind;

    void Awake()
    {
        Instance = this;
        psWind.SetActive(false);
    }

    private void FixedUpdate()
    {
        if(globalWindDir == Vector3.zero)
        {
            if(psWind.activeInHierarchy)
                psWind.SetActive(false);

            return;
        }

        if (!psWind.activeInHierarchy)
            psWind.SetActive(true);

        gameObject.transform.position = PlayerManager.Instance.rb.position;
        gameObject.transform.forward = globalWindDir;
        // The acceleration is strength × step × 100, and Time.deltaTime here is the fixed step, so
        // strength 1 at 0.02 s gives an acceleration of 2 for that step.
        PlayerManager.Instance.rb.AddForce((globalWindDir.normalized * globalWindStrength) * Time.deltaTime * 100, ForceMode.Acceleration);
    }
}
