/*
 * Places stored messages from other players onto random note spots in the scene. This happens 15
 * seconds after Start, and again 15 seconds after each new-scene event. The scene-load listener is
 * added after a 1-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageInstantiator : MonoBehaviour
{
    public List<Transform> instancedPos = new List<Transform>();

    void Start()
    {
        StartCoroutine(WaitStartListener());
        StartCoroutine(WaitToShowNotes());
    }

    void TriggerNewMessages()
    {
        StartCoroutine(WaitToShowNotes());
    }

    public void InstantiateMessages()
    {
        if (SceneData.Instance == null)
        {
            Debug.LogError("message instantiation major bug, please report");
            return;
        }
        if (SceneData.Instance.noteRewardsInScene.Count > 0)
        {
            // Picking from a copy lets chosen spots be removed without changing SceneData's list,
            // so each spot gets at most one message.
            List<NoteManagerV2> tempSceneSpots = new List<NoteManagerV2>(SceneData.Instance.noteRewardsInScene);
            List<MessageSystem.OtherPlayerData> storedMessages = MessageSystem.Instance.storedOtherPlayerData;
            for (int i = 0; i < storedMessages.Count; i++)
            {
                // When spots run out, the messages not yet placed stay in storage for a later
                // scene. For example, 3 messages and 2 spots leave 1 message stored.
                if (tempSceneSpots.Count <= 0) break;
                int index = Random.Range(0, tempSceneSpots.Count);
                tempSceneSpots[index].SetMessageData(storedMessages[i].playerID, storedMessages[i].playerName,
                    storedMessages[i].playerMessage, storedMessages[i].playerUpvote);
                tempSceneSpots.RemoveAt(index);
                tempSceneSpots.TrimExcess();
                // The placed message is removed and i is stepped back, so the same index reads the
                // next message.
                MessageSystem.Instance.storedOtherPlayerData.RemoveAt(i);
                i--;
            }

        }
    }

    IEnumerator WaitToShowNotes()
    {
        yield return new WaitForSeconds(15f);
        InstantiateMessages();
    }

    IEnumerator WaitStartListener()
    {
        yield return new WaitForSeconds(1f);
        GameManager.Instance.onNewSceneLoaded.AddListener(TriggerNewMessages);
    }
}
