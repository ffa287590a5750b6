// Stand-in for the JalreVo back end: the one in-memory store every route area shares. Nothing survives a restart.
using System.Security.Cryptography;
using System.Text;

namespace JalreVoApi
{
    public class User
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Email { get; set; }
        public string PasswordSalt { get; set; }
        public string PasswordHash { get; set; }
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string PhoneNumber { get; set; }
        public string CountryId { get; set; }
        public string StateId { get; set; }
        public string StateName { get; set; }
        public string Region { get; set; }
        public string Occupation { get; set; }
        public string Organization { get; set; }
        public string Gender { get; set; }
        public string Address { get; set; }
        public string ProfilePicture { get; set; }
        public string Signature { get; set; }
        public string SecretQuestion { get; set; }
        public string SecretAnswer { get; set; }
        public bool EmailConfirmed { get; set; }
        public string ConfirmCode { get; set; }
        public string ResetCode { get; set; }
        public int Subscription { get; set; } = 1;
        public int SubscriptionLevel { get; set; } = 1;

        public bool HasPassword => PasswordHash != null;

        /// <summary>
        /// The app holds the country as one of two ids (PersonBaseViewModel.USAId / PRId) and shows a name.
        /// </summary>
        public string CountryName => CountryId switch
        {
            "f13582dd-a8f5-4cc2-90db-e46c8f030118" => "United States",
            "b733e853-5ad4-43f3-8f7b-e6b65912d7ce" => "Puerto Rico",
            _ => CountryId,
        };

        /// <summary>
        /// The profile shape of Models/Requests/Member.cs; counters are ints. With the
        /// store, the counters and lists are counted from the user's agreements that are not deleted.
        /// </summary>
        public object ToProfile(Store store = null)
        {
            // Helpers/AgreementStatus.cs: 1 Active, 4 Countered, 5 Deleted.
            var mine = store?.Agreements.Where(a => a.Status != 5 && a.MemberIds.Contains(Id)).ToList() ?? new List<Agreement>();
            return new
            {
                UserId = Id,
                Username = Email,
                Email,
                Firstname,
                Surname,
                Occupation,
                Organization,
                Gender,
                Address,
                Region,
                StateId,
                StateName,
                CountryId,
                CountryName,
                PhoneNumber,
                ProfilePicture,
                Signature,
                SecretQuestion,
                EmailConfirmed,
                HasPassword,
                // The messages the user wrote on boards (types 1 and 2); no response times are held, so that stays 0.
                Counters = new { AgreementsCounter = mine.Count, AverageResponseTime = 0, MessagesCounter = store?.Messages.Count(m => m.UserId == Id && m.MessageType <= 2) ?? 0, Counter = mine.Count(a => a.Status == 4) },
                ActiveBonds = mine.Where(a => a.Status == 1).Select(a => a.Name).ToList(),
                Responsibilities = mine.SelectMany(a => a.Responsibilities.TryGetValue(Id, out var list) ? list : new List<string>()).ToList(),
            };
        }
    }

    public class Token
    {
        public string Value { get; set; }
        public string UserId { get; set; }
        public DateTimeOffset Expiration { get; set; }
    }

    /// <summary>
    /// Handlers lock the store around each change, since Kestrel serves requests in parallel.
    /// </summary>
    public class Store
    {
        public List<User> Users { get; } = new List<User>();
        public Dictionary<string, Token> Tokens { get; } = new Dictionary<string, Token>();
        // Filled by the routes that create them (agreements, invites, messages); the home tabs only read them.
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<Invite> Invites { get; } = new List<Invite>();
        public List<Contact> Contacts { get; } = new List<Contact>();
        public List<Agreement> Agreements { get; } = new List<Agreement>();
        // Uploaded files by id (Media.cs).
        public Dictionary<string, StoredFile> Files { get; } = new Dictionary<string, StoredFile>();
        // Subscription log actions by user (Subscriptions.cs).
        public List<SubscriptionLog> SubscriptionLogs { get; } = new List<SubscriptionLog>();
        // Every discussion board's messages in the order they came (DiscussionBoard.cs).
        public List<BoardMessage> Messages { get; } = new List<BoardMessage>();

        public User FindUser(string id)
        {
            return Users.FirstOrDefault(u => u.Id == id);
        }

        public User FindByEmail(string email)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The user of a valid "Authorization: Bearer token" header, else null; "Bearer " with no token
        /// (what the app sends after logout) is refused too.
        /// </summary>
        public User Authorize(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            lock (this)
            {
                if (!Tokens.TryGetValue(header.Substring(7).Trim(), out var token) || token.Expiration < DateTimeOffset.UtcNow)
                {
                    return null;
                }
                return FindUser(token.UserId);
            }
        }

        /// <summary>
        /// Long-lived (30 days) because the app compares the UTC-stored expiry with local time.
        /// </summary>
        public Token IssueToken(User user)
        {
            var token = new Token { Value = NewCode(32), UserId = user.Id, Expiration = DateTimeOffset.UtcNow.AddDays(30) };
            Tokens[token.Value] = token;
            return token;
        }

        /// <summary>
        /// Lower-case hex, so codes survive the app's cutting of links out of the raw path.
        /// </summary>
        public static string NewCode(int bytes = 16)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        }

        public static void SetPassword(User user, string password)
        {
            user.PasswordSalt = NewCode();
            user.PasswordHash = Hash(user.PasswordSalt, password);
        }

        public static bool CheckPassword(User user, string password)
        {
            return user.PasswordHash != null && password != null && user.PasswordHash == Hash(user.PasswordSalt, password);
        }

        /// <summary>
        /// The app's own rule (ValidationService): at least 8 characters, a digit and something else; no stricter.
        /// </summary>
        public static string CheckStrength(string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < 8 || !password.Any(char.IsDigit) || password.All(char.IsDigit))
            {
                return "Passwords must be at least 8 characters and contain a digit and a letter or symbol.";
            }
            return null;
        }

        private static string Hash(string salt, string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));
        }
    }
}
