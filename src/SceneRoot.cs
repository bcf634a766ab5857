/*
 * On Start, registers itself in GameManager.Instance.sR and becomes the latest Instance.
 */
using UnityEngine;

public class SceneRoot : MonoBehaviour
{
    public static SceneRoot Instance { get; private set; }

    private void Start()
    {
        Instance = this;
        GameManager.Instance.sR.Add(this);
    }
}
