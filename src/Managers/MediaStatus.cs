/*
 * States of a media download, implicitly numbered 0 to 3.
 */
namespace JalreVo.Managers
{
    public enum MediaStatus
    {
        Downloading,
        Failed,
        Canceled,
        Completed
    }
}
