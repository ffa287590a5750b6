// Stand-in for the JalreVo back end: the Activity tab's lists, notifications and invitations.
namespace JalreVoApi
{
    /// <summary>
    /// Stored in the shape of Models/Requests/UserNotificationGetRequest.cs, so it is sent as it is;
    /// UserId is the user it is for.
    /// </summary>
    public class Notification
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string UserId { get; set; }
        public string User { get; set; }
        public string CreatorUser { get; set; }
        public string CreatorUserPicture { get; set; }
        public int NotificationType { get; set; }
        public string Description { get; set; }
        public bool IsRead { get; set; }
        public DateTimeOffset NotificationDate { get; set; } = DateTimeOffset.Now;
        public string ResourceId { get; set; }
    }

    /// <summary>
    /// An invitation sent by InviterId to an e-mail address; the address, not a user id, names the
    /// invitee, because people may be invited before they register.
    /// </summary>
    public class Invite
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string InviterId { get; set; }
        public string Email { get; set; }
        public string AgreementId { get; set; }
        // Models/Requests/UserInviteStatus.cs: 1 accepted, 3 declined; 0 while unanswered.
        public int Status { get; set; }
        public DateTimeOffset InvitationDate { get; set; } = DateTimeOffset.Now;
        public string Description { get; set; }
    }

    public static class Activity
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/UserNotifications", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var mine = store.Notifications.Where(n => n.UserId == user.Id).OrderByDescending(n => n.NotificationDate);
                    return Server.Page(mine, req);
                }
            });

            app.MapGet("/api/UserInvites/MyInvitations", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    // Only unanswered ones: each row offers accept and decline, and the tab badge counts them.
                    var mine = store.Invites
                        .Where(i => i.Status == 0 && string.Equals(i.Email, user.Email, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(i => i.InvitationDate)
                        .Select(i => ToInvitation(i, store.FindUser(i.InviterId)));
                    return Server.Page(mine, req);
                }
            });

            // The ones the caller sent that are still unanswered.
            app.MapGet("/api/UserInvites/MyPendingInvitations", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var sent = store.Invites.Where(i => i.Status == 0 && i.InviterId == user.Id).OrderByDescending(i => i.InvitationDate);
                    return Server.Page(sent.Select(i => ToInvitation(i, user)), req);
                }
            });

            // The invitee answers once: 1 accepts, 3 declines. Accepting makes them a party of the agreement
            // and puts each of the two in the other's contacts; the inviter is notified of either answer.
            app.MapPost("/api/UserInvites/{id}/ChangeInvitationStatus/{status}", (string id, int status, HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                if (status != 1 && status != 3)
                {
                    return Server.Error("The status must be 1 (accept) or 3 (decline).");
                }
                lock (store)
                {
                    var invite = store.Invites.FirstOrDefault(i => i.Id == id && string.Equals(i.Email, user.Email, StringComparison.OrdinalIgnoreCase));
                    if (invite == null)
                    {
                        return Server.Error("Invitation not found.", 404);
                    }
                    if (invite.Status != 0)
                    {
                        return Server.Error("This invitation has already been answered.");
                    }
                    invite.Status = status;
                    var inviter = store.FindUser(invite.InviterId);
                    var agreement = store.Agreements.FirstOrDefault(a => a.Id == invite.AgreementId && a.Status != 5);
                    if (status == 1)
                    {
                        if (agreement != null && !agreement.MemberIds.Contains(user.Id))
                        {
                            agreement.MemberIds.Add(user.Id);
                            // Responsibilities set before the invitee registered are kept under the invite's id.
                            if (agreement.Responsibilities.Remove(invite.Id, out var list))
                            {
                                agreement.Responsibilities[user.Id] = list;
                            }
                        }
                        var theirs = Members.Contact(store, invite.InviterId, user.Email);
                        if (theirs != null)
                        {
                            theirs.UserId = user.Id;
                        }
                        if (inviter != null && Members.Contact(store, user.Id, inviter.Email) == null)
                        {
                            store.Contacts.Add(new Contact { OwnerId = user.Id, UserId = inviter.Id, Email = inviter.Email, Firstname = inviter.Firstname, Surname = inviter.Surname });
                        }
                    }
                    var answer = status == 1 ? "accepted" : "declined";
                    Notify(store, invite.InviterId, user, invite.AgreementId,
                        agreement == null ? $"Has {answer} your invitation" : $"Has {answer} your invitation to '{agreement.Name}'");
                    return Results.Json(ToInvitation(invite, inviter));
                }
            });
        }

        /// <summary>
        /// A notification for userId about what the creator did, naming the agreement in ResourceId,
        /// which the app opens; of type 2 (Helpers/NotificationTypes.cs: Agreement), or 1 (Message)
        /// for a discussion-board message, which the app opens on the board.
        /// </summary>
        public static void Notify(Store store, string userId, User creator, string agreementId, string description, int notificationType = 2)
        {
            store.Notifications.Add(new Notification
            {
                UserId = userId,
                User = store.FindUser(userId) is User u ? $"{u.Firstname} {u.Surname}" : null,
                CreatorUser = $"{creator.Firstname} {creator.Surname}",
                CreatorUserPicture = creator.ProfilePicture,
                NotificationType = notificationType,
                Description = description,
                ResourceId = agreementId,
            });
        }

        /// <summary>
        /// The shape of Models/Requests/UserInviteGetRequest.cs: the person fields describe the inviter,
        /// whose name and picture the row shows.
        /// </summary>
        public static object ToInvitation(Invite invite, User inviter)
        {
            return new
            {
                invite.Id,
                invite.Status,
                UserId = inviter?.Id,
                Firstname = inviter?.Firstname,
                Surname = inviter?.Surname,
                Username = inviter?.Email,
                Occupation = inviter?.Occupation,
                Organization = inviter?.Organization,
                ProfilePicture = inviter?.ProfilePicture,
                SignaturePicture = inviter?.Signature,
                invite.AgreementId,
                invite.InvitationDate,
                invite.Description,
            };
        }
    }
}
