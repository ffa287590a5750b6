// Stand-in for the JalreVo back end: sign-in with a Facebook, Google or LinkedIn token.
// The providers cannot be asked who holds a token, so these routes take the tokens of the app's
// sign-in stand-in, which name the account ("stand-in:<e-mail>"), and refuse any other.
namespace JalreVoApi
{
    public static class Social
    {
        private const string TokenPrefix = "stand-in:";

        public static void Map(WebApplication app, Store store)
        {
            foreach (var provider in new[] { "Facebook", "Google", "GoogleAndroid", "LinkedIn" })
            {
                app.MapPost($"/api/Auth/{provider}Login", async (HttpRequest req) =>
                {
                    var body = await Server.ReadBody(req);
                    var token = body.Str("AccessToken", "Token", "IdToken");
                    var email = token != null && token.StartsWith(TokenPrefix) ? token.Substring(TokenPrefix.Length).Trim() : null;
                    if (string.IsNullOrEmpty(email) || !email.Contains('@'))
                    {
                        return Server.Error("Invalid token.");
                    }
                    lock (store)
                    {
                        // A first sign-in creates the user, with no password until SetPassword.
                        var user = store.FindByEmail(email);
                        if (user == null)
                        {
                            user = new User
                            {
                                Email = email,
                                Firstname = body.Str("Firstname", "FirstName"),
                                Surname = body.Str("Surname", "LastName"),
                                // The provider has confirmed the address.
                                EmailConfirmed = true,
                            };
                            store.Users.Add(user);
                        }
                        return Results.Json(Account.TokenResponse(user, store.IssueToken(user)));
                    }
                });
            }
        }
    }
}
