// Stand-in for the JalreVo back end: sign-in and account routes.
namespace JalreVoApi
{
    public static class Account
    {
        public const string LinkBase = "https://app.jalrevo.example";

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/Auth/Token", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                lock (store)
                {
                    var user = store.FindByEmail(body.Str("Email", "Username", "UserName"));
                    // Unconfirmed users may sign in; EmailConfirmed tells the app.
                    if (user == null || !Store.CheckPassword(user, body.Str("Password")))
                    {
                        return Server.Error("Invalid email or password.");
                    }
                    return Results.Json(TokenResponse(user, store.IssueToken(user)));
                }
            });

            app.MapPost("/api/Account", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                var email = body.Str("Email")?.Trim();
                var password = body.Str("Password");
                if (string.IsNullOrEmpty(email) || !email.Contains('@'))
                {
                    return Server.Error("A valid email is required.");
                }
                var weak = Store.CheckStrength(password);
                if (weak != null)
                {
                    return Server.Error(weak);
                }
                var confirm = body.Str("ConfirmPassword");
                if (confirm != null && confirm != password)
                {
                    return Server.Error("The password and confirmation password do not match.");
                }
                User user;
                lock (store)
                {
                    if (store.FindByEmail(email) != null)
                    {
                        return Server.Error($"Email '{email}' is already taken.");
                    }
                    user = new User
                    {
                        Email = email,
                        Firstname = body.Str("Firstname", "FirstName"),
                        Surname = body.Str("Surname", "LastName"),
                        PhoneNumber = body.Str("PhoneNumber", "Phone"),
                        CountryId = body.Str("CountryId", "Country"),
                        StateId = body.Str("StateId"),
                        StateName = body.Str("StateName", "State"),
                        Region = body.Str("Region", "City"),
                        Occupation = body.Str("Occupation"),
                        Organization = body.Str("Organization"),
                        ConfirmCode = Store.NewCode(),
                    };
                    Store.SetPassword(user, password);
                    store.Users.Add(user);
                }
                // No mail here: the link goes to the console, to be opened with the screen's `link` command.
                Console.WriteLine($"Confirm e-mail for {email}: {LinkBase}/confirm/{user.ConfirmCode}/{user.Id}");
                return Results.Json(user.ToProfile());
            });

            app.MapPost("/api/Account/ForgotPassword", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                lock (store)
                {
                    var user = store.FindByEmail(body.Str("Email"));
                    if (user != null)
                    {
                        user.ResetCode = Store.NewCode();
                        Console.WriteLine($"Reset password for {user.Email}: {LinkBase}/resetPassword/{user.ResetCode}/{user.Id}");
                    }
                }
                // The same answer for unknown e-mails, so the route tells nobody who has an account.
                return Results.Json(new { Message = "If the email is registered, a reset link has been sent." });
            });

            app.MapPost("/api/Account/ResetPassword", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                var password = body.Str("Password", "NewPassword");
                var confirm = body.Str("ConfirmPassword");
                lock (store)
                {
                    var user = store.FindUser(body.Str("UserId"));
                    var code = body.Str("Code");
                    if (user == null || user.ResetCode == null || !string.Equals(user.ResetCode, code, StringComparison.OrdinalIgnoreCase))
                    {
                        return Server.Error("Invalid token.");
                    }
                    var weak = Store.CheckStrength(password);
                    if (weak != null)
                    {
                        return Server.Error(weak);
                    }
                    if (confirm != null && confirm != password)
                    {
                        return Server.Error("The password and confirmation password do not match.");
                    }
                    Store.SetPassword(user, password);
                    user.ResetCode = null;
                    return Results.Json(new { Message = "Password reset." });
                }
            });

            app.MapGet("/api/Account/ConfirmEmail", (HttpRequest req) =>
            {
                // Query keys are matched case-insensitively by ASP.NET's query collection.
                lock (store)
                {
                    var user = store.FindUser(req.Query["userId"]);
                    if (user == null || user.ConfirmCode == null || !string.Equals(user.ConfirmCode, req.Query["code"], StringComparison.OrdinalIgnoreCase))
                    {
                        return Server.Error("Invalid token.");
                    }
                    // The code stays valid so that opening the link twice does not report an error.
                    user.EmailConfirmed = true;
                    return Results.Json(new { Message = "Email confirmed." });
                }
            });

            app.MapPost("/api/Account/ChangePassword", async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var body = await Server.ReadBody(req);
                var password = body.Str("NewPassword", "Password");
                lock (store)
                {
                    if (!Store.CheckPassword(user, body.Str("CurrentPassword", "OldPassword")))
                    {
                        return Server.Error("Incorrect password.");
                    }
                    var weak = Store.CheckStrength(password);
                    if (weak != null)
                    {
                        return Server.Error(weak);
                    }
                    Store.SetPassword(user, password);
                    return Results.Json(new { Message = "Password changed." });
                }
            });

            app.MapPost("/api/Account/SetPassword", async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var body = await Server.ReadBody(req);
                var password = body.Str("NewPassword", "Password");
                var confirm = body.Str("ConfirmPassword");
                lock (store)
                {
                    // Only for users without one (social sign-in); others use ChangePassword.
                    if (user.HasPassword)
                    {
                        return Server.Error("User already has a password set.");
                    }
                    var weak = Store.CheckStrength(password);
                    if (weak != null)
                    {
                        return Server.Error(weak);
                    }
                    if (confirm != null && confirm != password)
                    {
                        return Server.Error("The password and confirmation password do not match.");
                    }
                    Store.SetPassword(user, password);
                    return Results.Json(new { Message = "Password set." });
                }
            });
        }

        /// <summary>
        /// What the Login view model stores: the token, its expiry and the user id.
        /// </summary>
        public static object TokenResponse(User user, Token token)
        {
            return new
            {
                Token = token.Value,
                Expiration = token.Expiration,
                UserId = user.Id,
                user.Email,
                user.Firstname,
                user.Surname,
                user.Subscription,
                user.SubscriptionLevel,
                user.EmailConfirmed,
                user.HasPassword,
            };
        }
    }
}
