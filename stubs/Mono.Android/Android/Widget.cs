// Stand-in for Mono.Android (Android.Widget.TextView, Android.Views, Android.Graphics, Android.Util):
// written from the app's calls in src/Droid (TextMeterImplementation); not the real binding.
// There is no font engine here, so text is measured with a fixed metric (see TextView.Measure).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public string FamilyName { get; }

        public TypefaceStyle Style { get; }

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
    }
}

namespace Android.Views
{
    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = OnMeasure(Limit(widthMeasureSpec));
            MeasuredWidth = Resolve(size.width, widthMeasureSpec);
            MeasuredHeight = Resolve(size.height, heightMeasureSpec);
        }

        /// <summary>The size the view wants when it may be at most maxWidth wide.</summary>
        protected virtual (int width, int height) OnMeasure(int maxWidth) => (0, 0);

        private static int Limit(int spec) => MeasureSpec.GetMode(spec) == MeasureSpecMode.Unspecified ? int.MaxValue : MeasureSpec.GetSize(spec);

        private static int Resolve(int wanted, int spec)
        {
            switch (MeasureSpec.GetMode(spec))
            {
                case MeasureSpecMode.Exactly:
                    return MeasureSpec.GetSize(spec);
                case MeasureSpecMode.AtMost:
                    return Math.Min(wanted, MeasureSpec.GetSize(spec));
                default:
                    return wanted;
            }
        }

        /// <summary>Packs a size and a mode into one int, the mode in the two top bits, as Android does.</summary>
        public static class MeasureSpec
        {
            private const int ModeMask = 0x3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        /// <summary>Average glyph advance as a share of the text size (no real font is at hand).</summary>
        public const float GlyphWidthRatio = 0.5f;

        /// <summary>Line height as a share of the text size (ascent + descent + a little leading).</summary>
        public const float LineHeightRatio = 1.2f;

        public TextView(Context context) : base(context)
        {
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public string Text { get; set; } = "";

        public Typeface Typeface { get; set; } = Typeface.Default;

        /// <summary>Text size in pixels.</summary>
        public float TextSize { get; private set; } = 14f;

        public void SetText(string text, BufferType type)
        {
            Text = text ?? "";
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // The stand-in screen has a density of 1 (160 dpi): dp and sp equal pixels.
            switch (unit)
            {
                case ComplexUnitType.Pt:
                    size = size * 160f / 72f;
                    break;
                case ComplexUnitType.In:
                    size = size * 160f;
                    break;
                case ComplexUnitType.Mm:
                    size = size * 160f / 25.4f;
                    break;
            }
            TextSize = size;
        }

        /// <summary>
        /// Wraps the text word by word at maxWidth (a word longer than a line is broken), keeps
        /// explicit newlines, and answers (widest line, lines × line height).
        /// </summary>
        protected override (int width, int height) OnMeasure(int maxWidth)
        {
            var glyph = TextSize * GlyphWidthRatio;
            var perLine = glyph <= 0 ? int.MaxValue : Math.Max(1, (int)Math.Floor(maxWidth / glyph));
            var lines = new List<int>();
            foreach (var paragraph in Text.Replace("\r\n", "\n").Split('\n'))
            {
                var length = 0;
                foreach (var word in paragraph.Split(' '))
                {
                    var rest = word.Length;
                    if (length > 0 && length + 1 + rest <= perLine)
                    {
                        length += 1 + rest;
                        continue;
                    }
                    if (length > 0)
                    {
                        lines.Add(length);
                    }
                    while (rest > perLine)
                    {
                        lines.Add(perLine);
                        rest -= perLine;
                    }
                    length = rest;
                }
                lines.Add(length);
            }
            var widest = 0;
            foreach (var line in lines)
            {
                widest = Math.Max(widest, line);
            }
            return ((int)Math.Ceiling(widest * glyph), (int)Math.Ceiling(lines.Count * TextSize * LineHeightRatio));
        }
    }
}
