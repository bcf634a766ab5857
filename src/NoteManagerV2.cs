using TMPro;
using UnityEngine;

/// <summary>
/// A note spot in the level: shows another player's message, name and upvotes once
/// MessageInstantiator gives it one; while the player is at the note, Like sends one upvote.
/// </summary>
public class NoteManagerV2 : MonoBehaviour
{
    public GameObject noteHolder;
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI upvoteText;

    private string playerID;
    private int upvoteCount;
    private bool hasMessage;
    private bool isPlayerIn;
    private bool isLiked;

    /// <summary>
    /// A note that wakes late (the challenge's reward, hidden at first) keeps a message it was given before.
    /// </summary>
    void Awake()
    {
        noteHolder.SetActive(hasMessage);
    }

    public void SetMessageData(string playerID, string playerName, string message, int upvote)
    {
        this.playerID = playerID;
        upvoteCount = upvote;
        hasMessage = true;
        isLiked = false;

        messageText.text = message;
        nameText.text = "-" + playerName;
        upvoteText.text = upvoteCount.ToString();
        noteHolder.SetActive(true);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
            isPlayerIn = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 8)
            isPlayerIn = false;
    }

    void Update()
    {
        if (!isPlayerIn || !hasMessage || isLiked)
            return;

        // One like per message; the cloud adds it to that player's count.
        if (InputManager.Instance.GetLike())
        {
            isLiked = true;
            CloudSaveManager.Instance.CallSetUpvote(playerID, 1);
            upvoteCount++;
            upvoteText.text = upvoteCount.ToString();
        }
    }
}
