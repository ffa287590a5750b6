/*
 * Measures how tall a piece of text becomes on Android when wrapped to a given width. It lays the
 * text out in an off-screen TextView with a font size in pixels. A single cached typeface avoids
 * recreating the font on repeated calls with the same name.
 */
using Android.Widget;
using JalreVo.Services;
using Android.App;
using Android.Graphics;
using Android.Content;

namespace JalreVo.Droid.Services
{
    public class TextMeterImplementation : ITextMeter
    {
        private Typeface textTypeface;
        private string textTypefaceName;
        public double MeasureTextSize(string text, double width, double fontSize, string fontName = null)
        {
            var textView = new TextView(Application.Context);

            textView.Typeface = GetTypeface(fontName);

            textView.SetText(text, TextView.BufferType.Normal);

            textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)fontSize);

            // AtMost caps the width so the text wraps, while the unspecified height lets the view
            // grow to fit every line; the resulting measured height is returned in pixels.
            var widthMeasureSpec = global::Android.Views.View.MeasureSpec.MakeMeasureSpec((int)width, global::Android.Views.MeasureSpecMode.AtMost);

            var heightMeasureSpec = global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, global::Android.Views.MeasureSpecMode.Unspecified);
            textView.Measure(widthMeasureSpec, heightMeasureSpec);

            return textView.MeasuredHeight;
        }
        private Typeface GetTypeface(string fontName)
        {
            if (fontName == null)
            {
                return Typeface.Default;
            }
            
            // Only one font is cached, so alternating between two names recreates the typeface on
            // each call.
            if (textTypeface == null || textTypefaceName != fontName)
            {
                textTypeface = Typeface.Create(fontName, TypefaceStyle.Normal);
                textTypefaceName = fontName;
            }
            
            return textTypeface;
        }
    }
}
