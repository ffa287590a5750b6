// Stand-in for the JalreVo back end: the signed-in user's profile routes.
namespace JalreVoApi
{
    public static class Profile
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/UserProfile", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    return Results.Json(user.ToProfile(store));
                }
            });

            app.MapPost("/api/UserProfile", async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var body = await Server.ReadBody(req);
                var firstname = body.Str("Firstname", "FirstName") ?? user.Firstname;
                var surname = body.Str("Surname", "LastName") ?? user.Surname;
                if (string.IsNullOrWhiteSpace(firstname) || string.IsNullOrWhiteSpace(surname))
                {
                    return Server.Error("The first and last name are required.");
                }
                lock (store)
                {
                    // A key that is not sent keeps what the user has.
                    user.Firstname = firstname;
                    user.Surname = surname;
                    user.Occupation = body.Str("Occupation") ?? user.Occupation;
                    user.Organization = body.Str("Organization") ?? user.Organization;
                    user.PhoneNumber = body.Str("PhoneNumber", "Phone") ?? user.PhoneNumber;
                    user.CountryId = body.Str("CountryId", "Country") ?? user.CountryId;
                    user.StateName = body.Str("StateName", "State") ?? user.StateName;
                    user.Region = body.Str("Region", "City") ?? user.Region;
                    return Results.Json(user.ToProfile(store));
                }
            });

            app.MapPost("/api/UserProfile/UpdateSecretQuestion", async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var body = await Server.ReadBody(req);
                var question = body.Str("SecretQuestion");
                var answer = body.Str("SecretAnswer");
                if (string.IsNullOrWhiteSpace(question) || string.IsNullOrWhiteSpace(answer))
                {
                    return Server.Error("The secret question and its answer are required.");
                }
                lock (store)
                {
                    user.SecretQuestion = question;
                    user.SecretAnswer = answer;
                }
                return Results.Json(new { Message = "Secret question updated." });
            });

            // The app's file fields (AppConstants.UploadProfilePictureFilePath, UploadSignaturePictureFilePath).
            MapUpload(app, store, "/api/UserProfile/UploadProfilePicture", "profilePicture", (user, url) => user.ProfilePicture = url);
            MapUpload(app, store, "/api/UserProfile/UploadSignature", "signaturePicture", (user, url) => user.Signature = url);
        }

        /// <summary>
        /// Stores the one file of a multipart upload and sets its URL on the user; the signature
        /// upload counts only an exact 200 as success.
        /// </summary>
        private static void MapUpload(WebApplication app, Store store, string route, string field, Action<User, string> set)
        {
            app.MapPost(route, async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var upload = await Media.ReadUpload(req, field);
                if (upload == null || upload.Value.Bytes.Length == 0)
                {
                    return Server.Error("A file is required.");
                }
                lock (store)
                {
                    var url = Media.Save(store, req, upload.Value.Bytes, upload.Value.Name);
                    set(user, url);
                    return Results.Json(new { Id = user.Id, Path = url });
                }
            });
        }
    }
}
