// Stand-in for the JalreVo back end: the Activity tab's lists, notifications and invitations (api.md §3.5 I5, §3.6 N1).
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
        // Models/Requests/UserInviteStatus.cs: 1 accepted, 3 declined; 0 while unanswered (api.md I5).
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
        }

        /// <summary>
        /// The shape of Models/Requests/UserInviteGetRequest.cs: the person fields describe the inviter,
        /// whose name and picture the row shows (api.md I5).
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
