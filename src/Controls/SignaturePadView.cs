using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace JalreVo.Controls
{
    /// <summary>
    /// The signature capture surface of EditSignaturePage. Each finger drag (a pan gesture) adds
    /// one stroke, in the view's coordinates; ToPng draws the strokes in black on white as the PNG
    /// the signature upload sends.
    /// </summary>
    public class SignaturePadView : View
    {
        private const int InkWidth = 3;

        private readonly List<List<Point>> _strokes = new List<List<Point>>();

        private List<Point> _stroke;

        public SignaturePadView()
        {
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        public bool IsBlank => _strokes.Count == 0;

        /// <summary>
        /// The laid-out size, else the requested one (nothing is laid out without a renderer).
        /// </summary>
        private int PadWidth => (int)(Width > 0 ? Width : WidthRequest > 0 ? WidthRequest : 600);

        private int PadHeight => (int)(Height > 0 ? Height : HeightRequest > 0 ? HeightRequest : 200);

        /// <summary>
        /// A pan reports how far the finger moved, not where it went down, so a stroke starts at the
        /// middle of the pad.
        /// </summary>
        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var origin = new Point(PadWidth / 2, PadHeight / 2);
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    _stroke = new List<Point> { origin };
                    break;
                case GestureStatus.Running:
                    _stroke?.Add(origin.Offset(e.TotalX, e.TotalY));
                    break;
                case GestureStatus.Completed:
                    AddStroke(_stroke ?? new List<Point>());
                    _stroke = null;
                    break;
                default:
                    _stroke = null;
                    break;
            }
        }

        private void AddStroke(IEnumerable<Point> points)
        {
            var stroke = points.ToList();
            if (stroke.Count > 0)
            {
                _strokes.Add(stroke);
            }
        }

        public byte[] ToPng()
        {
            var width = PadWidth;
            var height = PadHeight;
            var pixels = new byte[width * height];
            Array.Fill(pixels, (byte)255);
            foreach (var stroke in _strokes)
            {
                // A lone tap is a dot: the stroke's one point drawn to itself.
                for (var i = 0; i < stroke.Count; i++)
                {
                    Line(pixels, width, height, stroke[Math.Max(i - 1, 0)], stroke[i]);
                }
            }
            return Png(pixels, width, height);
        }

        private static void Line(byte[] pixels, int width, int height, Point from, Point to)
        {
            var steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y))) + 1;
            for (var step = 0; step <= steps; step++)
            {
                var x = (int)Math.Round(from.X + (to.X - from.X) * step / steps);
                var y = (int)Math.Round(from.Y + (to.Y - from.Y) * step / steps);
                for (var dy = -InkWidth / 2; dy <= InkWidth / 2; dy++)
                {
                    for (var dx = -InkWidth / 2; dx <= InkWidth / 2; dx++)
                    {
                        if (x + dx >= 0 && x + dx < width && y + dy >= 0 && y + dy < height)
                        {
                            pixels[(y + dy) * width + x + dx] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An 8-bit greyscale PNG: the signature, then the IHDR, IDAT (zlib rows, no filter) and IEND chunks.
        /// </summary>
        private static byte[] Png(byte[] pixels, int width, int height)
        {
            var rows = new MemoryStream();
            using (var zlib = new ZLibStream(rows, CompressionLevel.Optimal, true))
            {
                for (var y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * width, width);
                }
            }
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", rows.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var length = new byte[4];
            BigEndian(length, 0, data.Length);
            png.Write(length);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(typed);
            var crc = new byte[4];
            BigEndian(crc, 0, (int)Crc32(typed));
            png.Write(crc);
        }

        private static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
