// Stand-in for the Unity Gaming Services backend (the real service is online; here it is local):
// one JSON file, store.json in UnityServices.StoreFolder, shared by every device. It is read and
// written on each call under an exclusive file lock, so separate processes see each other's data.
// Layout: { playerId: { "public": { key: value }, "default": { key: value } } } in creation order.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Unity.Services.Core
{
    internal static class CloudStore
    {
        public static T Use<T>(bool write, Func<JObject, T> action)
        {
            string folder = UnityServices.StoreFolder;
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "store.json");
            for (int attempt = 0; ; attempt++)
            {
                FileStream stream;
                try { stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) when (attempt < 500) { Thread.Sleep(10); continue; }
                using (stream)
                {
                    string text = new StreamReader(stream).ReadToEnd();
                    JObject root = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                    T result = action(root);
                    if (write)
                    {
                        stream.SetLength(0);
                        var writer = new StreamWriter(stream);
                        writer.Write(root.ToString(Formatting.Indented));
                        writer.Flush();
                    }
                    return result;
                }
            }
        }

        public static JObject Section(JObject root, string playerId, string accessClass, bool create)
        {
            var player = root[playerId] as JObject;
            if (player == null)
            {
                if (!create) return null;
                root[playerId] = player = new JObject();
            }
            var section = player[accessClass] as JObject;
            if (section == null && create) player[accessClass] = section = new JObject();
            return section;
        }

        /// <summary>A network round trip: one hop through the loop when running on it, else none.</summary>
        public static async Task RoundTrip()
        {
            if (SynchronizationContext.Current != null) await Task.Yield();
        }
    }
}
