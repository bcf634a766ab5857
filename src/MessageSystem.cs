using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;
using Unity.Services.CloudSave.Models.Data.Player;
using UnityEngine;

/// <summary>
/// The message feature: saves the player's message through CloudSaveManager, and once signed in
/// loads a batch of messages, keeping the player's own entry and storing the others for
/// MessageInstantiator to place on note spots.
/// </summary>
public class MessageSystem : MonoBehaviour
{
    public static MessageSystem Instance { get; private set; }

    public class OtherPlayerData
    {
        public string playerID;
        public string playerName;
        public string playerMessage;
        public int playerUpvote;

        public OtherPlayerData(string playerID, string playerName, string playerMessage, int playerUpvote)
        {
            this.playerID = playerID;
            this.playerName = playerName;
            this.playerMessage = playerMessage;
            this.playerUpvote = playerUpvote;
        }
    }

    public int numberToBatch = 20;

    /// <summary>
    /// myOwnMessage is null until the player has one (written now or saved before); myOwnMessage2
    /// is the earlier message that the last one written replaced.
    /// </summary>
    [HideInInspector] public string myOwnMessage;
    [HideInInspector] public string myOwnMessage2;
    [HideInInspector] public string playerName;
    [HideInInspector] public int myOwnUpvoteCount;
    [HideInInspector] public List<OtherPlayerData> storedOtherPlayerData = new List<OtherPlayerData>();

    private bool hasWritten;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sign-in finishes later, in CloudSaveManager's async Awake, so loading waits for it.
    /// </summary>
    void Start()
    {
        StartCoroutine(LoadWhenSignedIn());
    }

    public void SaveMessage(string message)
    {
        myOwnMessage2 = myOwnMessage;
        myOwnMessage = message;
        myOwnUpvoteCount = 0;
        hasWritten = true;
        StartCoroutine(SaveWhenSignedIn(message));
    }

    IEnumerator LoadWhenSignedIn()
    {
        yield return new WaitUntil(() => AuthenticationService.Instance.IsSignedIn);
        LoadMessages();
    }

    IEnumerator SaveWhenSignedIn(string message)
    {
        yield return new WaitUntil(() => AuthenticationService.Instance.IsSignedIn);
        SaveAndRefresh(message);
    }

    async void LoadMessages()
    {
        try
        {
            bool ownFound = false;
            List<OtherPlayerData> batch = await CloudSaveManager.Instance.LoadBatchMessages(numberToBatch);
            foreach (var data in batch)
            {
                if (data.playerID == AuthenticationService.Instance.PlayerId)
                {
                    ownFound = true;
                    ApplyOwnEntry(data.playerName, data.playerMessage, data.playerUpvote);
                }
                else
                {
                    storedOtherPlayerData.Add(data);
                }
            }
            // The batch holds the first players only, so the own entry may lie beyond it.
            if (!ownFound)
                await LoadOwnEntry();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Messages not loaded: " + e.Message);
        }
    }

    async void SaveAndRefresh(string message)
    {
        try
        {
            await CloudSaveManager.Instance.SaveNewMessage(message);
            await LoadOwnEntry();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Message not saved: " + e.Message);
        }
    }

    /// <summary>
    /// Reads the player's own public entry; nothing changes when none is saved yet.
    /// </summary>
    async Task LoadOwnEntry()
    {
        var keys = new HashSet<string>() { "Name", "Message", "Upvote" };
        var ownData = await CloudSaveService.Instance.Data.Player.LoadAsync(keys,
            new LoadOptions(new PublicReadAccessClassOptions(AuthenticationService.Instance.PlayerId)));

        if (ownData.TryGetValue("Name", out var name) && ownData.TryGetValue("Message", out var message)
            && ownData.TryGetValue("Upvote", out var upvote))
        {
            ApplyOwnEntry(name.Value.GetAs<string>(), message.Value.GetAs<string>(), Int32.Parse(upvote.Value.GetAs<string>()));
        }
    }

    /// <summary>
    /// A message written this run is kept over the one found in the cloud, which may be older.
    /// </summary>
    void ApplyOwnEntry(string name, string message, int upvote)
    {
        playerName = name;
        myOwnUpvoteCount = upvote;
        if (!hasWritten)
            myOwnMessage = message;
    }
}
