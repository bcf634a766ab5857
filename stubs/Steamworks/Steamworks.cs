// Stand-in for Steamworks.NET and its SteamManager (Steam is not running here): Initialized stays false,
// and the Steam calls refuse to answer.
using System;
using UnityEngine;

public partial class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}

namespace Steamworks
{
    public partial struct CSteamID { }

    public static partial class SteamUser
    {
        public static CSteamID GetSteamID() => throw new InvalidOperationException("Steam is not running.");
    }

    public static partial class SteamFriends
    {
        public static string GetPersonaName() => throw new InvalidOperationException("Steam is not running.");
    }
}
