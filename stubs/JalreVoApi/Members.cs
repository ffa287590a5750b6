// Stand-in for the JalreVo back end: the parties of an agreement: invite one, remove one, set a party's responsibilities.
using System.Text.Json;

namespace JalreVoApi
{
    public static class Members
    {
        public static void Map(WebApplication app, Store store)
        {
            // An invitation by e-mail. With an agreement the invitee is a pending party of it at once;
            // either way they join the caller's contacts under the names given.
            app.MapPost("/api/UserInvites", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                string email = req.Query["EmailAddress"], firstname = req.Query["FirstName"], surname = req.Query["Surname"], agreementId = req.Query["AgreementId"];
                if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                {
                    return Server.Error("A valid e-mail address is required.");
                }
                if (string.IsNullOrEmpty(agreementId))
                {
                    lock (store)
                    {
                        return Results.Json(Invite(store, user, email, firstname, surname, null, "Join me on JalreVo"));
                    }
                }
                return Agreements.WithAgreement(store, req, agreementId, (agreement, owner) =>
                {
                    var invitee = store.FindByEmail(email);
                    if ((invitee != null && agreement.MemberIds.Contains(invitee.Id)) || Pending(store, agreement.Id, email).Any())
                    {
                        return Server.Error("This person is already a party to the agreement.");
                    }
                    return Results.Json(Invite(store, user, email, firstname, surname, agreement.Id, $"{user.Firstname} {user.Surname} invited you to '{agreement.Name}'"));
                });
            });

            // The creator removes a party, or withdraws a pending invitation, by e-mail; not themselves.
            app.MapDelete("/api/UserInvites", (HttpRequest req) =>
                Agreements.WithAgreement(store, req, req.Query["AgreementId"], (agreement, user) =>
                {
                    if (agreement.CreatorId != user.Id)
                    {
                        return Server.Error("Only the creator can remove a party.", 403);
                    }
                    string email = req.Query["emailAddress"];
                    var member = store.FindByEmail(email);
                    if (member?.Id == agreement.CreatorId)
                    {
                        return Server.Error("The creator cannot be removed.");
                    }
                    var pending = Pending(store, agreement.Id, email).ToList();
                    if (pending.Count == 0 && (member == null || !agreement.MemberIds.Contains(member.Id)))
                    {
                        return Server.Error("No such party.", 404);
                    }
                    foreach (var invite in pending)
                    {
                        agreement.Responsibilities.Remove(KeyOf(invite, store));
                        store.Invites.Remove(invite);
                    }
                    if (member != null && agreement.MemberIds.Remove(member.Id))
                    {
                        agreement.Responsibilities.Remove(member.Id);
                    }
                    return Results.Json(new { agreement.Id });
                }));

            // The full list replaces the party's responsibilities; the creator or that party sets them.
            app.MapPost("/api/UserResponsibilities", async (HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                var ids = (body.Str("UserAgreementId") ?? "").Split(':');
                return Agreements.WithAgreement(store, req, ids[0], (agreement, user) =>
                {
                    var key = ids.Length == 2 ? ids[1] : null;
                    var isParty = agreement.MemberIds.Contains(key) || store.Invites.Any(i => i.AgreementId == agreement.Id && i.Status == 0 && KeyOf(i, store) == key);
                    if (!isParty)
                    {
                        return Server.Error("No such party.", 404);
                    }
                    if (user.Id != agreement.CreatorId && user.Id != key)
                    {
                        return Server.Error("Only the creator or the party can set these responsibilities.", 403);
                    }
                    body.TryGetValue("Responsibilities", out var list);
                    agreement.Responsibilities[key] = list.ValueKind == JsonValueKind.Array
                        ? list.EnumerateArray().Select(r => r.GetString()).Where(r => !string.IsNullOrWhiteSpace(r)).ToList()
                        : new List<string>();
                    return Results.Json(new { UserAgreementId = agreement.Id + ":" + key, Responsibilities = agreement.Responsibilities[key] });
                });
            });
        }

        /// <summary>
        /// A party's key in an agreement: their user id once registered, else the invite's id.
        /// </summary>
        internal static string KeyOf(Invite invite, Store store)
        {
            return store.FindByEmail(invite.Email)?.Id ?? invite.Id;
        }

        internal static Contact Contact(Store store, string ownerId, string email)
        {
            return store.Contacts.FirstOrDefault(c => c.OwnerId == ownerId && string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<Invite> Pending(Store store, string agreementId, string email)
        {
            return store.Invites.Where(i => i.AgreementId == agreementId && i.Status == 0 && string.Equals(i.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static object Invite(Store store, User inviter, string email, string firstname, string surname, string agreementId, string description)
        {
            var invite = new Invite { InviterId = inviter.Id, Email = email.Trim(), AgreementId = agreementId, Description = description };
            store.Invites.Add(invite);
            Console.WriteLine($"Invitation for {invite.Email}: {Account.LinkBase}/acceptInvite/{invite.Id}");
            if (Contact(store, inviter.Id, invite.Email) == null)
            {
                store.Contacts.Add(new Contact { OwnerId = inviter.Id, UserId = KeyOf(invite, store), Email = invite.Email, Firstname = firstname, Surname = surname });
            }
            // A registered invitee is told at once; one who registers later finds the invitation itself.
            if (store.FindByEmail(invite.Email) is User invitee)
            {
                Activity.Notify(store, invitee.Id, inviter, agreementId, description);
            }
            return Activity.ToInvitation(invite, inviter);
        }
    }
}
