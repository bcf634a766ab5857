/*
 * One-shot trigger that shows a tutorial line in the bottom tutorial slot when a layer 8 collider
 * first enters, choosing between a mouse text and a controller text.
 */
using UnityEngine;

public class TutoTrigger : MonoBehaviour
{

    public string tutoMessage = "";
    public string tutoMessageController = "";
    public TMPro.TMP_SpriteAsset imageToShow;
    public float timeToShow = 5f;

    bool isDone;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8 && !isDone)
        {
            
            // The mouse text is used when no controller text is set or the mouse is the active
            // input; otherwise the controller text is shown.
            if(string.IsNullOrEmpty(tutoMessageController) || InputManager.Instance.isMouse)
            {
                TutorielDisplayManager.Instance.ShowTutoMessage(TutorielDisplayManager.Instance.bottomMessage, tutoMessage, timeToShow);
                // ForceCheck receives the same string that was just displayed.
                TutorielDisplayManager.Instance.bottomMessage.GetComponent<TextLangueCheck>().ForceCheck(tutoMessage);
            }
            
            else if(!InputManager.Instance.isMouse)
            {
                if(imageToShow != null)
                {
                    // The sprite asset is only replaced when one is given; otherwise the shared
                    // text keeps whatever asset it had before.
                    TutorielDisplayManager.Instance.bottomMessage.spriteAsset = imageToShow;
                }
                TutorielDisplayManager.Instance.ShowTutoMessage(TutorielDisplayManager.Instance.bottomMessage, tutoMessageController, timeToShow);
                TutorielDisplayManager.Instance.bottomMessage.GetComponent<TextLangueCheck>().ForceCheck(tutoMessageController);
            }
            

            isDone = true;
        }
    }

}
