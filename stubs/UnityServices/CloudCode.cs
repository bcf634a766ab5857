// Stand-in for Unity.Services.CloudCode (the online service is not here): the game's one endpoint,
// CloudSetUpvotes, run against the local shared store: it adds args "otherUpvoteCount" to player
// "otherPlayerId"'s public "Upvote" and answers { "localUpvote": new count }. Other names throw.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Unity.Services.Authentication;
using Unity.Services.Core;

namespace Unity.Services.CloudCode
{
    public partial class CloudCodeService
    {
        public static CloudCodeService Instance { get; } = new CloudCodeService();

        public async Task<T> CallEndpointAsync<T>(string function, Dictionary<string, object> args = null)
        {
            await CloudStore.RoundTrip();
            AuthenticationService.Instance.RequirePlayer();
            if (function != "CloudSetUpvotes") throw new ArgumentException("Unknown Cloud Code endpoint: " + function);
            string otherId = Convert.ToString(args["otherPlayerId"]);
            long add = Convert.ToInt64(args["otherUpvoteCount"]);
            long count = CloudStore.Use(true, root =>
            {
                JObject data = CloudStore.Section(root, otherId, "public", true);
                long value = data["Upvote"] is JValue old && old.Value != null ? Convert.ToInt64(old.Value) + add : add;
                data["Upvote"] = value;
                return value;
            });
            return JToken.FromObject(new Dictionary<string, object> { { "localUpvote", count } }).ToObject<T>();
        }
    }
}
