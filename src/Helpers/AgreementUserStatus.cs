/*
 * A participant's stance on an agreement, numbered 1 to 7.
 */
namespace JalreVo.Helpers
{
    public enum AgreementUserStatus
    {
        Approved = 1,
        Rejected = 2,
        Countered = 3,
        Created = 4,
        Disagree = 5,
        Abandoned = 6,
        Pending = 7
    }
}
