/*
 * Reads and writes per-player message data through Unity Cloud Save and sends upvote changes to a
 * Cloud Code endpoint. Awake sets the static Instance, initializes Unity Services and signs in
 * anonymously, and SaveNewMessage and LoadBatchMessages both need that sign-in to be finished
 * first. SaveNewMessage stores Name, Message and Upvote under the public access class. That is
 * what lets LoadBatchMessages read other players' values with PublicReadAccessClassOptions keyed
 * by their player id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static MessageSystem;
using Unity.Services.Authentication;
using Unity.Services.CloudCode;
using Unity.Services.CloudSave;
using Unity.Services.CloudSave.Models;
using Unity.Services.CloudSave.Models.Data.Player;
using Unity.Services.Core;
using UnityEngine;

public class CloudSaveManager : MonoBehaviour
{

    public static CloudSaveManager Instance { get; private set; }

    /// <summary>
    /// This is async void, so Instance is set at once but the two awaits finish later, and nothing
    /// tells callers when initialization is done.
    /// </summary>
    private async void Awake()
    {
        Instance = this;
        await UnityServices.InitializeAsync();
        await AuthenticationService.Instance.SignInAnonymouslyAsync();
    }

    public async Task SaveNewMessage(string newMessage)
    {
        string playerId = AuthenticationService.Instance.PlayerId;
        // Takes the first four characters of the player id, so the id must be at least four
        // characters long; an id starting with ab12 gives the name Playerab12.
        string playerIdPrefix = playerId.Substring(0, 4);
        string playerName = "Player" + playerIdPrefix;
        // When Steamworks is initialized, the persona name replaces the name built from the id.
        if(SteamManager.Initialized)
        {
            Steamworks.SteamUser.GetSteamID();
            playerName = Steamworks.SteamFriends.GetPersonaName();
        }

        // Upvote is written as the integer 0 with every message, so saving a new message also
        // resets that player's stored upvote count.
        var playerData = new Dictionary<string, object>()
        {
            {"Name", playerName},
            {"Message", newMessage},
            {"Upvote", 0},

        };
        // The public write access class is what makes these keys readable by other players through
        // the public read options used in LoadBatchMessages.
        var writeAccessClassOptions = new SaveOptions(new PublicWriteAccessClassOptions());
        await CloudSaveService.Instance.Data.Player.SaveAsync(playerData, writeAccessClassOptions);
        Debug.Log($"Saved data {string.Join(',', playerData)}");
    }

    /// <summary>
    /// Returns at most numberToBatch entries. One query finds the player ids, and then each player
    /// needs three more LoadAsync round trips, one per key, awaited one after another.
    /// </summary>
    public async Task<List<OtherPlayerData>> LoadBatchMessages(int numberToBatch)
    {
        var readAccessClassOptions = new QueryOptions();

        // The query filters on the Name field with a not-equal comparison and asks back only the
        // Name key, so the results mainly supply player ids for the loads below.
        var queryFilter = new List<FieldFilter>()
            {
                new FieldFilter("Name", "", FieldFilter.OpOptions.NE, true)
            };

        var queryFields = new HashSet<string>()
            {
                "Name"
            };

        var queryOptions = new Query(queryFilter, queryFields, 0, numberToBatch, numberToBatch);

        //playerIDs
        var results = await CloudSaveService.Instance.Data.Player.QueryAsync(queryOptions, readAccessClassOptions);
        List<OtherPlayerData> otherPlayerDatas = new List<OtherPlayerData>();
        // The loop stops at numberToBatch or at the end of the results, whichever comes first;
        // with 2 results and numberToBatch 5, it builds two entries and breaks when i is 2.
        for (int i = 0; i < numberToBatch; i++)
        {
            if (i < results.Count)
            {
                string playerId = results[i].Id; // ID du joueur actuel
                Dictionary<string, Item> playerNameDict;
                var nameKeys = new HashSet<string>()
                {
                    "Name"
                };

                playerNameDict = await CloudSaveService.Instance.Data.Player.LoadAsync(nameKeys, new LoadOptions(new PublicReadAccessClassOptions(playerId)));
               

                Dictionary<string, Item> playerMessageDict;
                var messageKeys = new HashSet<string>()
                {
                    "Message"
                };

                playerMessageDict = await CloudSaveService.Instance.Data.Player.LoadAsync(messageKeys, new LoadOptions(new PublicReadAccessClassOptions(playerId)));
               

                Dictionary<string, Item> playerUpvoteDict;
                var upvoteKeys = new HashSet<string>()
                {
                    "Upvote"
                };

                playerUpvoteDict = await CloudSaveService.Instance.Data.Player.LoadAsync(upvoteKeys, new LoadOptions(new PublicReadAccessClassOptions(playerId)));
               

                String loadedPlayerName = "" ;
                String loadedMessage = "";
                string loadedUpvote = "";

                // When a key is missing, the error is logged and that field keeps the value it was
                // initialized with.
                if (playerNameDict.TryGetValue(key: "Name", out var playerName))
                {
                    loadedPlayerName = playerName.Value.GetAs<string>();

                }
                else
                {
                    Debug.LogError(message: "There is no such key");
                }

                if (playerMessageDict.TryGetValue(key: "Message", out var playerMessage))
                {
                    loadedMessage = playerMessage.Value.GetAs<string>();

                }
                else
                {
                    Debug.LogError(message: "There is no such key");
                }

                if (playerUpvoteDict.TryGetValue(key: "Upvote", out var playerUpvote))
                {
                    loadedUpvote = playerUpvote.Value.GetAs<string>();

                }
                else
                {
                    Debug.LogError(message: "There is no such key");
                }

                // The Upvote value is read as a string and converted with Int32.Parse into the
                // count passed to OtherPlayerData.
                OtherPlayerData playerData = new OtherPlayerData(results[i].Id, loadedPlayerName, loadedMessage, Int32.Parse(loadedUpvote));
                otherPlayerDatas.Add(playerData);
            }
            else break;
        }


        return otherPlayerDatas;
    }

    /// <summary>
    /// This is async void, so callers get no result and cannot wait for it to finish. The endpoint
    /// receives the target player id and incrementScore under otherUpvoteCount.
    /// </summary>
    public async void CallSetUpvote(string playerID, int incrementScore)
    {

        try
        {

            var result = await CloudCodeService.Instance.CallEndpointAsync<Dictionary<string, object>>("CloudSetUpvotes", new Dictionary<string, object>() { { "otherPlayerId", playerID }, {"otherUpvoteCount", incrementScore} });

            if (result != null)
            {
                result["localUpvote"].ToString();
            }

        }

        catch
        {
            // Any exception from the endpoint call is caught here and only logged, so it never
            // reaches the caller.
            Debug.LogError("NO INTERNET CONNECTION, Buy a router or something bro");
        }
    }
}
