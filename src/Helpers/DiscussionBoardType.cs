/*
 * Board visibility: Public is 1 and Private is 2.
 */
namespace JalreVo.Helpers
{
    public enum DiscussionBoardType
    {
        Public = 1,
        Private = 2
    }
}
