/*
 * Measures text wrapped to a given width at a given font size; the font name is optional.
 */
namespace JalreVo.Services
{
    public interface ITextMeter
    {
        double MeasureTextSize(string text, double width, double fontSize, string fontName = null);
    }
}
