/*
 * Each frame, hides the image while mouse or keyboard is the active input and shows it when a
 * joystick is.
 */
using UnityEngine;
using UnityEngine.UI;
public class ControllerToolTip : MonoBehaviour
{
    public Image img;
    void Update()
    {

        if (img.enabled && InputManager.Instance.isMouse)
        {
            img.enabled = false;
        }
        else if (!img.enabled && !InputManager.Instance.isMouse)
        {
            img.enabled = true;
        }
    }
}
