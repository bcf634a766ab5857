using TMPro;
using UnityEngine;

/// <summary>
/// The paper the player writes on at the title: validating hands its text to MessageSystem.
/// </summary>
public class InputMessage : MonoBehaviour
{
    public TMP_InputField paperInput;

    public void ValidateMessage()
    {
        MessageSystem.Instance.SaveMessage(paperInput.text);
    }
}
