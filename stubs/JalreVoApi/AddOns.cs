// Stand-in for the JalreVo back end: the add-on catalogue (from data.json), an agreement's add-ons
// (posted answers kept per agreement and add-on, deleted by their id), and the place search that
// stands in for the maps provider's Places service, answered from the places in data.json.
using System.Text.Json;

namespace JalreVoApi
{
    /// <summary>
    /// A catalogue entry in the shape of Models/AddOnsByTypeGetResponse.cs: Components is the form
    /// as one JSON string, as the app reads it.
    /// </summary>
    public class CatalogueAddon
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public int PricingType { get; set; }
        public int Status { get; set; }
        public int Category { get; set; }
        public string Components { get; set; }
    }

    /// <summary>
    /// An add-on filled in for one agreement, in the shape of Models/Requests/Addon.cs.
    /// </summary>
    public class AgreementAddon
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string AddonId { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public string AgreementName { get; set; }
        public string Answers { get; set; }
    }

    public class Place
    {
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class AddOns
    {
        private static readonly JsonElement Data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).RootElement;

        /// <summary>
        /// The data file keeps each form as plain JSON; the app takes it as a string.
        /// </summary>
        public static List<CatalogueAddon> Catalogue { get; } = Data.GetProperty("Addons").Deserialize<List<CatalogueAddon>>(new JsonSerializerOptions { Converters = { new RawString() } });

        public static List<Place> Places { get; } = Data.GetProperty("Places").Deserialize<List<Place>>();

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/Addons", (HttpRequest req) =>
            {
                if (store.Authorize(req) == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    return Server.Page(Catalogue, req);
                }
            });

            app.MapGet("/api/Addons/{id}", (string id, HttpRequest req) =>
            {
                if (store.Authorize(req) == null)
                {
                    return Server.Unauthorized();
                }
                var addon = Catalogue.FirstOrDefault(a => a.Id == id);
                return addon == null ? Server.Error("Add-on not found.", 404) : Results.Json(addon);
            });

            // One add-on per agreement and catalogue entry: posting again replaces the answers.
            app.MapPost("/api/AgreementAddon", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                var addonId = body.Str("AddonId");
                var answers = body.Str("Answers");
                if (string.IsNullOrEmpty(addonId) || string.IsNullOrEmpty(answers))
                {
                    return Server.Error("The add-on and its answers are required.");
                }
                return Agreements.WithAgreement(store, req, body.Str("AgreementId"), (agreement, user) =>
                {
                    var added = agreement.Addons.FirstOrDefault(a => a.AddonId == addonId);
                    var isNew = added == null;
                    if (isNew)
                    {
                        var entry = Catalogue.FirstOrDefault(a => a.Id == addonId);
                        added = new AgreementAddon { AddonId = addonId, Name = entry?.Name ?? "Add-on", Icon = entry?.Icon, Description = entry?.Description };
                        agreement.Addons.Add(added);
                    }
                    added.AgreementName = agreement.Name;
                    added.Answers = answers;
                    // Helpers/AgreementHistoryLogsType.cs: 6 AgreementAddedAddon, 17 AgreementModifiedAddon.
                    AgreementLife.Log(store, agreement, user, isNew ? 6 : 17, (isNew ? "added " : "changed ") + added.Name);
                    return Results.Json(added);
                });
            });

            app.MapDelete("/api/AgreementAddon/{id}", (string id, HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var agreement = store.Agreements.FirstOrDefault(a => a.MemberIds.Contains(user.Id) && a.Addons.Any(x => x.Id == id));
                    if (agreement == null)
                    {
                        return Server.Error("Add-on not found.", 404);
                    }
                    var addon = agreement.Addons.First(a => a.Id == id);
                    agreement.Addons.Remove(addon);
                    // Helpers/AgreementHistoryLogsType.cs: 21 AgreementRemoveAddon.
                    AgreementLife.Log(store, agreement, user, 21, "removed " + addon.Name);
                    return Results.Ok();
                }
            });

            // The app's map service asks these two with the maps key; the key is not checked here.
            app.MapGet("/maps/api/place/autocomplete/json", (HttpRequest req) =>
            {
                string input = req.Query["input"];
                var found = Places.Where(p => !string.IsNullOrWhiteSpace(input) && (p.Name + " " + p.Address).Contains(input.Trim(), StringComparison.OrdinalIgnoreCase));
                return Results.Json(new { predictions = found.Select(p => new { description = p.Name + ", " + p.Address, place_id = p.PlaceId }) });
            });

            app.MapGet("/maps/api/place/details/json", (HttpRequest req) =>
            {
                var place = Places.FirstOrDefault(p => p.PlaceId == req.Query["placeid"]);
                return place == null ? Results.Json(new { status = "NOT_FOUND" }, statusCode: 404)
                    : Results.Json(new { result = new { name = place.Name, formatted_address = place.Address, geometry = new { location = new { lat = place.Latitude, lng = place.Longitude } } } });
            });
        }

        /// <summary>
        /// Reads any JSON value into a string property as its raw text, so a form written as an
        /// object in the data file reaches the app as the string it expects.
        /// </summary>
        private class RawString : System.Text.Json.Serialization.JsonConverter<string>
        {
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                using var doc = JsonDocument.ParseValue(ref reader);
                return doc.RootElement.ValueKind == JsonValueKind.String ? doc.RootElement.GetString() : doc.RootElement.GetRawText();
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value);
            }
        }
    }
}
