namespace JalreVo.Models.Requests
{
    /// <summary>
    /// The app version as the server would report it. AboutUsPageViewModel names it in an alias
    /// only; nothing reads it yet.
    /// </summary>
    public class Version
    {
    }
}
