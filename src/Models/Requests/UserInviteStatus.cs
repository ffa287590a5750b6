/*
 * Invite responses; the values skip 2, so Accepted is 1 and Declined is 3.
 */
namespace JalreVo.Models.Requests
{
    public enum UserInviteStatus
    {
        Accepted = 1,
        Declined = 3
    }
}
