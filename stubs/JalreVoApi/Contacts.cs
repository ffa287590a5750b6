// Stand-in for the JalreVo back end: the signed-in user's contact list.
namespace JalreVoApi
{
    /// <summary>
    /// Someone in OwnerId's contacts. UserId is their user, or a placeholder id while they have not
    /// registered; the names are the ones given when they were added.
    /// </summary>
    public class Contact
    {
        public string OwnerId { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string Firstname { get; set; }
        public string Surname { get; set; }
    }

    public static class Contacts
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/UserContacts", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                string search = req.Query["SearchText"];
                var byOrganization = string.Equals(req.Query["OrderField"], "Organization", StringComparison.OrdinalIgnoreCase);
                lock (store)
                {
                    var rows = store.Contacts
                        .Where(c => c.OwnerId == user.Id && c.UserId != user.Id)
                        .Select(c => ToRow(c, store.FindUser(c.UserId), store))
                        .Where(r => string.IsNullOrEmpty(search)
                            || $"{r.Firstname} {r.Surname} {r.Username} {r.Organization}".Contains(search, StringComparison.OrdinalIgnoreCase));
                    // The sort menus send Name or Organization; any other field sorts by name.
                    Func<ContactRow, string> key = byOrganization ? r => r.Organization ?? "" : r => $"{r.Firstname} {r.Surname}";
                    // OrderDirection 1 is ascending and 0 descending, the rule the agreements list uses.
                    var sorted = req.Query["OrderDirection"] == "1"
                        ? rows.OrderBy(key, StringComparer.CurrentCultureIgnoreCase)
                        : rows.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase);
                    return Server.Page(sorted, req);
                }
            });
        }

        /// <summary>
        /// The shape of Models/Requests/UserContactGetRequest.cs. A registered contact shows their own
        /// current profile; Username is the e-mail, which the app invites with. Agreements are counted
        /// as the profile counts them; messages and response times are not held, so those stay 0.
        /// </summary>
        private static ContactRow ToRow(Contact contact, User user, Store store)
        {
            return new ContactRow
            {
                UserId = contact.UserId,
                Firstname = user?.Firstname ?? contact.Firstname,
                Surname = user?.Surname ?? contact.Surname,
                Username = user?.Email ?? contact.Email,
                Occupation = user?.Occupation,
                Organization = user?.Organization,
                ProfilePicture = user?.ProfilePicture,
                SignaturePicture = user?.Signature,
                PhoneNumber = user?.PhoneNumber,
                AgreementsCounter = user == null ? 0 : store.Agreements.Count(a => a.Status != 5 && a.MemberIds.Contains(user.Id)),
            };
        }

        private class ContactRow
        {
            public string UserId { get; set; }
            public string Firstname { get; set; }
            public string Surname { get; set; }
            public string Username { get; set; }
            public string Occupation { get; set; }
            public string Organization { get; set; }
            public string ProfilePicture { get; set; }
            public string SignaturePicture { get; set; }
            public string PhoneNumber { get; set; }
            public int AgreementsCounter { get; set; }
        }
    }
}
