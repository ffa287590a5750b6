// Stand-in for the JalreVo back end: builds the minimal API and holds the helpers every route area shares.
using System.Text.Json;

namespace JalreVoApi
{
    public static class Server
    {
        /// <summary>
        /// Builds the app with one fresh Store, so every server (and every test) starts with no users.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Per-request framework logs would drown the links printed for the user.
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            // The app puts text content and messages in the query string.
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.Limits.MaxRequestLineSize = 128 * 1024;
                o.Limits.MaxRequestHeadersTotalSize = 160 * 1024;
            });
            // The app's models are PascalCase; Newtonsoft on the device matches either way.
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var store = new Store();
            builder.Services.AddSingleton(store);

            var app = builder.Build();
            Account.Map(app, store);
            Social.Map(app, store);
            Profile.Map(app, store);
            Activity.Map(app, store);
            Contacts.Map(app, store);
            Agreements.Map(app, store);
            AgreementLife.Map(app, store);
            Members.Map(app, store);
            Media.Map(app, store);
            Subscriptions.Map(app, store);
            HistoryCalendar.Map(app, store);
            AddOns.Map(app, store);
            DiscussionBoard.Map(app, store);
            Attachments.Map(app, store);
            return app;
        }

        /// <summary>
        /// Starts a server in-process (tests); with port 0 the bound address is in app.Urls once this returns.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var app = Build(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static IResult Error(string message, int status = 400)
        {
            return Results.Json(new { Errors = new[] { message } }, statusCode: status);
        }

        public static IResult Unauthorized()
        {
            return Error("Unauthorized.", 401);
        }

        /// <summary>
        /// One page of a list as a bare array: PageIndex is 1-based and 0 counts as 1;
        /// the app always sends PageSize, 20 is only the fallback. Call it inside the store lock.
        /// </summary>
        public static IResult Page<T>(IEnumerable<T> items, HttpRequest request)
        {
            int.TryParse(request.Query["PageIndex"], out var index);
            if (!int.TryParse(request.Query["PageSize"], out var size) || size < 1)
            {
                size = 20;
            }
            return Results.Json(items.Skip((Math.Max(index, 1) - 1) * size).Take(size).ToList());
        }

        /// <summary>
        /// Reads a JSON object body with case-insensitive keys; an empty or non-object body gives an
        /// empty map, because Refit sends empty bodies on some POSTs and casing varies by version.
        /// </summary>
        public static async Task<Dictionary<string, JsonElement>> ReadBody(HttpRequest request)
        {
            var body = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using var doc = await JsonDocument.ParseAsync(request.Body);
                if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        body[p.Name] = p.Value.Clone();
                    }
                }
            }
            catch (JsonException)
            {
            }
            return body;
        }

        /// <summary>
        /// The first of the given keys that holds a string or number; callers list the aliases the app may send.
        /// </summary>
        public static string Str(this Dictionary<string, JsonElement> body, params string[] keys)
        {
            foreach (var key in keys)
            {
                if (body.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String)
                {
                    return v.GetString();
                }
                if (body.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number)
                {
                    return v.GetRawText();
                }
            }
            return null;
        }
    }
}
