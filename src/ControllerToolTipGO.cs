/*
 * Each frame, activates mkbGO and deactivates controllerGO under mouse or keyboard input, and does
 * the reverse under joystick input, acting only when the wanted object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
public class ControllerToolTipGO : MonoBehaviour
{
    public GameObject mkbGO;
    public GameObject controllerGO;
    void Update()
    {

        if (!mkbGO.activeInHierarchy && InputManager.Instance.isMouse)
        {
            mkbGO.SetActive(true);
            controllerGO.SetActive(false);
        }
        else if (!controllerGO.activeInHierarchy && !InputManager.Instance.isMouse)
        {
            mkbGO.SetActive(false);
            controllerGO.SetActive(true);
        }
    }
}
