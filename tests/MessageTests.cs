/*
 * Checks messages shared between devices through a cloud store kept as one JSON file under the
 * test folder. Each top-level key is a player id whose public object holds Name, Message and an
 * optional Upvote. Seed writes that file before a Boot reads it, and Stored reads values back
 * after the game writes them. NoteShowing finds the scene note that is active and shows a given
 * message. The tests cover likes, how many loaded messages become notes, the challenge reward note
 * and the player's own message in the Message menu.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Messages from other players, read from the cloud store all devices share.</summary>
public class MessageTests : Play
{
    /// <summary>
    /// Returns the first note whose holder is active and whose text matches exactly, or null; the
    /// tests use null to prove a message is not on show.
    /// </summary>
    static NoteManagerV2 NoteShowing(string message)
    {
        foreach (var note in Object.FindObjectsOfType<NoteManagerV2>())
            if (note.noteHolder.activeSelf && note.messageText.text == message) return note;
        return null;
    }

    static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;

    string StorePath => Path.Combine(Folder, "cloud", "store.json");

    /// <summary>Writes players' public entries into the shared cloud store, as their own devices would have.</summary>
    void Seed(params (string id, string message, int? upvote)[] players)
    {
        var root = new JObject();
        foreach (var (id, message, upvote) in players)
        {
            // The name is Player plus the id's first four characters, so Mine0001 yields
            // PlayerMine as the menu test expects; Substring needs ids of at least four
            // characters.
            var data = new JObject { ["Name"] = "Player" + id.Substring(0, 4), ["Message"] = message };
            // A null upvote leaves the key out, which is how the theory below seeds a broken
            // entry.
            if (upvote != null) data["Upvote"] = upvote.Value;
            root[id] = new JObject { ["public"] = data };
        }
        Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
        File.WriteAllText(StorePath, root.ToString());
    }

    JToken Stored(string id, string key) => JObject.Parse(File.ReadAllText(StorePath))[id]["public"][key];

    [Fact]
    public void MessagesFromOtherPlayers()
    {
        StartPlaying("Hello from the first device");
        string firstName = MessageSystem.Instance.playerName;
        Boot("device2");
        StartPlaying("Hello from the second device");

        var note = NoteShowing("Hello from the first device");
        Assert.NotNull(note);
        Assert.Equal("-" + firstName, note.nameText.text);
        Assert.Equal("0", note.upvoteText.text);
        Place(note.transform.position, Vector3.zero);
        Run("frames 2", "press Like", "wait 0.2");
        Assert.Equal("1", note.upvoteText.text);

        Boot("device1");
        Run("wait 1", "click Message", "frames 1");
        Assert.Equal("Hello from the first device", Text("MessageText"));
        Assert.Equal("-" + firstName, Text("MessageName"));
        Assert.Equal("1", Text("MessageUpvote"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ALikeCountsOnceAndOnlyAtTheNote()
    {
        Seed(("Other0001", "Look up", 4));
        Boot("device2");
        StartPlaying();
        var note = NoteShowing("Look up");
        Assert.Equal("4", note.upvoteText.text);

        // This first like is pressed away from the note, so the stored count stays at 4. At the
        // note, two presses raise it only once, to 5.
        Run("press Like", "wait 0.2");
        Assert.Equal(4, (int)Stored("Other0001", "Upvote"));
        Place(note.transform.position, Vector3.zero);
        Run("frames 2", "press Like", "wait 0.2", "press Like", "wait 0.2");
        Assert.Equal(5, (int)Stored("Other0001", "Upvote"));
        Assert.Equal("5", note.upvoteText.text);
    }

    [Theory]
    [InlineData(2, false, 2, 0)]
    [InlineData(4, false, 3, 1)]
    [InlineData(2, true, 0, 0)]
    public void NotesTakeTheLoadedMessagesUpToTheirSpots(int players, bool oneBroken, int placed, int kept)
    {
        var entries = new (string, string, int?)[players];
        // Entry 1 gets no Upvote when oneBroken is set. That case, with two players, expects no
        // note placed and none kept, while four sound players give three placed and one kept.
        for (int i = 0; i < players; i++)
            entries[i] = ("Other000" + i, "Message " + i, oneBroken && i == 1 ? null : 0);
        Seed(entries);
        Boot("device2");
        Run("wait 16");

        int count = 0;
        foreach (var note in SceneData.Instance.noteRewardsInScene)
            if (note.messageText.text.StartsWith("Message ")) count++;
        Assert.Equal(placed, count);
        Assert.Equal(kept, MessageSystem.Instance.storedOtherPlayerData.Count);
    }

    [Fact]
    public void TheChallengeRewardNoteKeepsTheMessageItWasGiven()
    {
        Seed(("Other0001", "Message 1", 0), ("Other0002", "Message 2", 0), ("Other0003", "Message 3", 0));
        Boot("device2");
        StartPlaying();
        var reward = SceneData.Instance.noteRewardsInScene.Find(n => n.name == "NoteReward");
        Assert.False(reward.gameObject.activeSelf, "hidden until the challenge reveals it");
        foreach (var gate in new[] { 2900f, 2950f, 3000f })
        {
            // Each gate is approached from 3 units before its z at 30 units per second, with 12
            // frames to pass it before the next placement.
            Place(new Vector3(0, 60, gate - 3), new Vector3(0, 0, 30));
            Run("frames 12");
        }
        Assert.True(reward.gameObject.activeInHierarchy, "the third gate reveals the reward");
        Assert.True(reward.noteHolder.activeSelf);
        Assert.StartsWith("Message ", reward.messageText.text);
    }

    [Fact]
    public void TheMessageMenuShowsTheOwnMessageAndTheOneItReplaced()
    {
        Run("wait 1");
        Assert.DoesNotContain("button: Message", Screen());

        // The device2 folder gets cloud-player-id.txt before booting. That device then uses
        // Mine0001 as its own id, so the seeded Old words entry is the player's message.
        Directory.CreateDirectory(Path.Combine(Folder, "device2"));
        File.WriteAllText(Path.Combine(Folder, "device2", "cloud-player-id.txt"), "Mine0001");
        Seed(("Mine0001", "Old words", 3), ("Other0001", "Look up", 0));
        Boot("device2");
        Run("wait 1", "click Message", "frames 1");
        Assert.Equal("Old words", Text("MessageText"));
        Assert.Equal("-PlayerMine", Text("MessageName"));
        Assert.Equal("3", Text("MessageUpvote"));
        Run("click Close", "frames 1");
        Assert.Null(Find("MessageHolder"));

        StartPlaying("New words");
        Assert.Null(NoteShowing("Old words"));
        Run("press Start", "click Message", "frames 1");
        Assert.Equal("New words", Text("MessageText"));
        Assert.Equal("0", Text("MessageUpvote"));
        Assert.Equal("Old words", Text("MessageText2"));
        Assert.Equal("New words", (string)Stored("Mine0001", "Message"));
        Assert.Equal(0, (int)Stored("Mine0001", "Upvote"));
    }
}
