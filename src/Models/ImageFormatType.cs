/*
 * Image encodings: Png is 0 and Jpg is 1.
 */
namespace JalreVo.Models
{
    public enum ImageFormatType
    {
        Png = 0,
        Jpg = 1
    }
}
