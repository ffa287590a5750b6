/*
 * Discussion board message kinds, from plain text to agreement events, numbered 1 to 6.
 */
namespace JalreVo.Helpers
{
    public enum DiscussionBoardMessageType
    {
        Text = 1,
        TextAndPicture = 2,
        AgreementStatusChanged = 3,
        Countered = 4,
        Agreed = 5,
        ChangesMade = 6
    }
}
