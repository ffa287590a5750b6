namespace JalreVo.Models.Entities
{
    /// <summary>
    /// A member's membership option as the server sends it. Nothing in the app reads its fields yet.
    /// </summary>
    public class MembershipOption
    {
    }
}
