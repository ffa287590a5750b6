/*
 * Text alignment choices start, center and end, numbered 0 to 2.
 */
namespace JalreVo.Helpers
{
    public enum TextAligmentOptions
    {
        start,
        center,
        end
    }
}
