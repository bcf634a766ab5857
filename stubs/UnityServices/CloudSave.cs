// Stand-in for Unity.Services.CloudSave (the online service is not here): player data in the local
// shared store (see CloudStore). Save to the player's default or public data, query public data
// with field filters, returned keys, offset and limit, load a player's keys. Query results keep the
// store's creation order, sorted by the first filter's key (stable). SampleSize caps the count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Unity.Services.Authentication;
using Unity.Services.CloudSave.Models;
using Unity.Services.CloudSave.Models.Data.Player;
using Unity.Services.Core;

namespace Unity.Services.CloudSave
{
    public partial class CloudSaveService
    {
        public static CloudSaveService Instance { get; } = new CloudSaveService();
        public DataService Data { get; } = new DataService();
    }

    public partial class DataService
    {
        public PlayerDataService Player { get; } = new PlayerDataService();
    }

    public partial class PlayerDataService
    {
        internal const string Public = "public", Default = "default";

        public async Task SaveAsync(Dictionary<string, object> data, SaveOptions options = null)
        {
            await CloudStore.RoundTrip();
            string playerId = AuthenticationService.Instance.RequirePlayer();
            string access = options?.AccessClass ?? Default;
            CloudStore.Use(true, root =>
            {
                JObject section = CloudStore.Section(root, playerId, access, true);
                foreach (var pair in data)
                    section[pair.Key] = pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value);
                return 0;
            });
        }

        public async Task<List<EntityData>> QueryAsync(Query query, QueryOptions options = null)
        {
            await CloudStore.RoundTrip();
            AuthenticationService.Instance.RequirePlayer();
            return CloudStore.Use(false, root =>
            {
                var found = new List<(string id, JObject data)>();
                foreach (var player in root.Properties())
                {
                    JObject data = CloudStore.Section(root, player.Name, Public, false);
                    if (data != null && query.Fields.All(f => f.Matches(data[f.Key])))
                        found.Add((player.Name, data));
                }
                IEnumerable<(string id, JObject data)> ordered = found;
                if (query.Fields.Count > 0)
                {
                    FieldFilter first = query.Fields[0];
                    ordered = first.Asc ? found.OrderBy(e => e.data[first.Key], FieldFilter.Comparer)
                        : found.OrderByDescending(e => e.data[first.Key], FieldFilter.Comparer);
                }
                ordered = ordered.Skip(Math.Max(0, query.Offset));
                if (query.Limit > 0) ordered = ordered.Take(query.Limit);
                // Keeps the first SampleSize entries in the order built above, while the Cloud
                // Save service returns a random sample of that size.
                if (query.SampleSize > 0) ordered = ordered.Take(query.SampleSize);
                return ordered.Select(e => new EntityData(e.id, e.data.Properties()
                    .Where(p => query.ReturnKeys == null || query.ReturnKeys.Contains(p.Name))
                    .Select(p => new Item(p.Name, p.Value)).ToList())).ToList();
            });
        }

        public async Task<Dictionary<string, Item>> LoadAsync(ISet<string> keys, LoadOptions options = null)
        {
            await CloudStore.RoundTrip();
            string self = AuthenticationService.Instance.RequirePlayer();
            string playerId = options?.PlayerId ?? self;
            string access = options?.AccessClass ?? Default;
            return CloudStore.Use(false, root =>
            {
                var result = new Dictionary<string, Item>();
                JObject section = CloudStore.Section(root, playerId, access, false);
                if (section == null) return result;
                foreach (var property in section.Properties())
                    if (keys == null || keys.Count == 0 || keys.Contains(property.Name))
                        result[property.Name] = new Item(property.Name, property.Value);
                return result;
            });
        }
    }
}

namespace Unity.Services.CloudSave.Models
{
    public partial class ItemValue
    {
        readonly JToken token;
        internal ItemValue(JToken token) { this.token = token; }
        public T GetAs<T>() => token.ToObject<T>();
    }

    public partial class Item
    {
        public Item(string key, JToken value) { Key = key; Value = new ItemValue(value.DeepClone()); }
        public string Key { get; }
        public ItemValue Value { get; }
    }

    public partial class EntityData
    {
        public EntityData(string id, List<Item> data) { Id = id; Data = data; }
        public string Id { get; }
        public List<Item> Data { get; }
    }

    public partial class FieldFilter
    {
        public enum OpOptions { EQ, NE, LT, LE, GT }

        public FieldFilter(string key, object value, OpOptions op, bool asc)
        {
            Key = key; Value = value; Op = op; Asc = asc;
        }

        public string Key { get; }
        public object Value { get; }
        public OpOptions Op { get; }
        public bool Asc { get; }

        internal static readonly IComparer<JToken> Comparer = Comparer<JToken>.Create(Compare);

        /// <summary>Numbers compare as numbers, anything else as ordinal strings; a missing value never matches.</summary>
        internal bool Matches(JToken stored)
        {
            if (stored == null) return false;
            int c = Compare(stored, Value == null ? JValue.CreateNull() : JToken.FromObject(Value));
            switch (Op)
            {
                case OpOptions.EQ: return c == 0;
                case OpOptions.NE: return c != 0;
                case OpOptions.LT: return c < 0;
                case OpOptions.LE: return c <= 0;
                case OpOptions.GT: return c > 0;
                default: return c >= 0;
            }
        }

        static int Compare(JToken a, JToken b)
        {
            bool na = a.Type == JTokenType.Integer || a.Type == JTokenType.Float;
            bool nb = b.Type == JTokenType.Integer || b.Type == JTokenType.Float;
            if (na && nb) return a.Value<double>().CompareTo(b.Value<double>());
            return string.CompareOrdinal(a.Type == JTokenType.Null ? null : a.ToString(), b.Type == JTokenType.Null ? null : b.ToString());
        }
    }

    public partial class Query
    {
        public Query(List<FieldFilter> fields, HashSet<string> returnKeys = null, int offset = 0, int limit = 0, int sampleSize = 0)
        {
            Fields = fields ?? new List<FieldFilter>();
            ReturnKeys = returnKeys; Offset = offset; Limit = limit; SampleSize = sampleSize;
        }

        public List<FieldFilter> Fields { get; }
        public HashSet<string> ReturnKeys { get; }
        public int Offset { get; }
        public int Limit { get; }
        public int SampleSize { get; }
    }
}

namespace Unity.Services.CloudSave.Models.Data.Player
{
    public partial class PublicWriteAccessClassOptions { }

    public partial class PublicReadAccessClassOptions
    {
        public PublicReadAccessClassOptions(string playerId = null) { PlayerId = playerId; }
        public string PlayerId { get; }
    }

    public partial class SaveOptions
    {
        public SaveOptions(PublicWriteAccessClassOptions options) { AccessClass = PlayerDataService.Public; }
        internal string AccessClass { get; }
    }

    public partial class LoadOptions
    {
        public LoadOptions(PublicReadAccessClassOptions options)
        {
            AccessClass = PlayerDataService.Public;
            PlayerId = options?.PlayerId;
        }
        internal string AccessClass { get; }
        internal string PlayerId { get; }
    }

    /// <summary>Queries always read public data.</summary>
    public partial class QueryOptions { }
}
