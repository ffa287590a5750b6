// Stand-in for the JalreVo back end: the subscriptions catalogue (from data.json), the user's
// subscription, subscribing to a plan and the subscription logs.
using System.Text.Json;

namespace JalreVoApi
{
    public class Plan
    {
        public string Name { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string Banner { get; set; }
        public string ReadOnlyPrice { get; set; }
        public string StoreProductId { get; set; }
        public int Position { get; set; }
        // Helpers/SubscriptionType.cs: 1 Free, 2 Basic, 3 Prime; the user's Subscription takes it.
        public int Level { get; set; }
        public List<JsonElement> Addons { get; set; }
    }

    public class SubscriptionLog
    {
        public string UserId { get; set; }
        // Helpers/SubscriptionLogType.cs: 1 OrderPlaced, 2 OrderComplete, 3 OrderCancel.
        public int Action { get; set; }
        public DateTimeOffset Date { get; set; }
    }

    public static class Subscriptions
    {
        /// <summary>
        /// The plans the app cannot create itself, read from data.json beside the server.
        /// </summary>
        public static List<Plan> Catalogue { get; } = Load();

        private static List<Plan> Load()
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            return doc.RootElement.GetProperty("Subscriptions").Deserialize<List<Plan>>();
        }

        /// <summary>
        /// What the app keeps of the user's plan; a level with no plan reads as the free one.
        /// </summary>
        private static object Of(User user)
        {
            var plan = Catalogue.FirstOrDefault(p => p.Level == user.Subscription) ?? Catalogue.First(p => p.Level == 1);
            return new { plan.StoreProductId, user.Subscription, user.SubscriptionLevel };
        }

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/Subscriptions", (HttpRequest request) =>
                store.Authorize(request) == null ? Server.Unauthorized() : Results.Json(Catalogue));

            app.MapGet("/api/Subscriptions/UsersSubscription", (HttpRequest request) =>
            {
                var user = store.Authorize(request);
                return user == null ? Server.Unauthorized() : Results.Json(Of(user));
            });

            app.MapPost("/api/Subscriptions/SubscribeCurrentUser", async (HttpRequest request) =>
            {
                var user = store.Authorize(request);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var productId = (await Server.ReadBody(request)).Str("SubscriptionStoreProductId");
                var plan = Catalogue.FirstOrDefault(p => string.Equals(p.StoreProductId, productId, StringComparison.OrdinalIgnoreCase));
                if (plan == null)
                {
                    return Server.Error("Unknown subscription.");
                }
                lock (store)
                {
                    user.Subscription = user.SubscriptionLevel = plan.Level;
                    return Results.Json(Of(user));
                }
            });

            // The body is a bare JSON number, the SubscriptionLogType.
            app.MapPost("/api/SubscriptionLogs", async (HttpRequest request) =>
            {
                var user = store.Authorize(request);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                using var doc = await JsonDocument.ParseAsync(request.Body);
                if (doc.RootElement.ValueKind != JsonValueKind.Number || doc.RootElement.GetInt32() is < 1 or > 3)
                {
                    return Server.Error("Unknown subscription log action.");
                }
                lock (store)
                {
                    store.SubscriptionLogs.Add(new SubscriptionLog { UserId = user.Id, Action = doc.RootElement.GetInt32(), Date = DateTimeOffset.UtcNow });
                }
                return Results.Ok();
            });
        }
    }
}
