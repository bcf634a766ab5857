/*
 * Shows a panel with the player's own two messages, their name and upvote counts. ShowMessageMenu
 * fills the texts from MessageSystem each time it opens the panel. Once 61 seconds have passed
 * since Awake, the next opening also starts one re-read of the same values 0.2 seconds later.
 * canCheck is then cleared and nothing sets it again, so that re-read happens at most once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MessageMenu : MonoBehaviour
{
    public GameObject holder;
    public TextMeshProUGUI messageName;
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI messageUpvote;

    public TextMeshProUGUI messageName2;
    public TextMeshProUGUI messageText2;
    public TextMeshProUGUI messageUpvote2;
    bool canCheck = false;
    private bool isMessageMenuShown = false;

    void Awake()
    {
        // The panel starts hidden until ShowMessageMenu is called.
        holder.SetActive(false);
        StartCoroutine(WaitReloadUpdate());
    }

    public void ShowMessageMenu()
    {
        holder.SetActive(true);
        UpdateMessages();
        isMessageMenuShown = true;
    }

    public void HideMessageMenu()
    {
        holder.SetActive(false);
        isMessageMenuShown = false;
    }
    private void Update()
    {
        if (isMessageMenuShown == true)
        {
            // While the panel is shown, cancel input is read only on frames without start input.
            // Both results are discarded.
            if (!InputManager.Instance.GetStart())
                InputManager.Instance.GetCancel();
        }
    }

    void UpdateMessages()
    {
        messageText.text = MessageSystem.Instance.myOwnMessage;
        messageName.text = "-" + MessageSystem.Instance.playerName;
        messageUpvote.text = MessageSystem.Instance.myOwnUpvoteCount.ToString();

        messageText2.text = MessageSystem.Instance.myOwnMessage2;
        messageName2.text = "-" + MessageSystem.Instance.playerName;
        // The second message's upvote text is always set to "1" rather than read from
        // MessageSystem.
        messageUpvote2.text = "1";
        if (canCheck)
            StartCoroutine(CheckTheMessage());
    }
    IEnumerator WaitReloadUpdate()
    {
        yield return new WaitForSeconds(61f);
        canCheck = true;
    }
    IEnumerator CheckTheMessage()
    {
        // Clearing the flag first means showing the panel again during the 0.2-second wait does
        // not start a second re-read.
        canCheck = false;
        yield return new WaitForSeconds(.2f);
        messageText.text = MessageSystem.Instance.myOwnMessage;
        messageName.text = "-" + MessageSystem.Instance.playerName;
        messageUpvote.text = MessageSystem.Instance.myOwnUpvoteCount.ToString();

        messageText2.text = MessageSystem.Instance.myOwnMessage2;
        messageName2.text = "-" + MessageSystem.Instance.playerName;
        messageUpvote2.text = "1";
    }
}
