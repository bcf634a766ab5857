// Stand-in for Unity.Services.Authentication (the sign-in service is not here): anonymous sign-in
// with a player id made once per device and kept in Application.persistentDataPath/cloud-player-id.txt,
// so the same device folder is the same player. The signed-in state is cleared by Engine.Reset.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Authentication
{
    public partial class AuthenticationService
    {
        const string IdFile = "cloud-player-id.txt";
        const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static AuthenticationService Instance { get; private set; } = new AuthenticationService();

        static AuthenticationService() { Engine.OnReset += () => Instance = new AuthenticationService(); }

        public bool IsSignedIn { get; private set; }
        public string PlayerId { get; private set; }

        public async Task SignInAnonymouslyAsync()
        {
            await Unity.Services.Core.CloudStore.RoundTrip();
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, IdFile);
            string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
            if (id.Length == 0)
            {
                id = RandomNumberGenerator.GetString(IdChars, 28);
                File.WriteAllText(path, id);
            }
            if (IsSignedIn) return;
            PlayerId = id;
            IsSignedIn = true;
        }

        internal string RequirePlayer()
        {
            if (!IsSignedIn) throw new InvalidOperationException("The player is not signed in.");
            return PlayerId;
        }
    }
}
