// Stand-in for Unity.Services.Core (Unity Gaming Services are not here): initialisation and the
// folder of the local shared store. Host/tests: set UnityServices.StoreFolder (default: env
// GAME_CLOUD_DIR, else <Application.persistentDataPath>/../cloud).
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    /// <summary>
    /// Initialisation here contacts no service and only creates the local store folder, whereas
    /// Unity's InitializeAsync initialises the installed Gaming Services packages.
    /// </summary>
    public enum ServicesInitializationState { Uninitialized, Initializing, Initialized }

    public static partial class UnityServices
    {
        static string storeFolder;

        static UnityServices() { Engine.OnReset += () => State = ServicesInitializationState.Uninitialized; }

        public static string StoreFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(storeFolder)) return storeFolder;
                string env = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
                return !string.IsNullOrEmpty(env) ? env : Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "cloud"));
            }
            set => storeFolder = value;
        }

        public static ServicesInitializationState State { get; private set; }

        public static async Task InitializeAsync()
        {
            State = ServicesInitializationState.Initializing;
            await CloudStore.RoundTrip();
            Directory.CreateDirectory(StoreFolder);
            State = ServicesInitializationState.Initialized;
        }
    }
}
