/*
 * One chart data point: a numeric value, labels, fill and text colors, and conversion of a color
 * to a hex string.
 */
using Xamarin.Forms;

namespace JalreVo.Services
{
    public interface IGraphEntry
    {
        float Value { get; set; }
        string Label { get; set; }
        string ValueLabel { get; set; }

        Color Color { get; set; }
        Color TextColor { get; set; }
        string GetHexString(Color color);
      }
}
