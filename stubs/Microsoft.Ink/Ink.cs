// Stand-in for Microsoft.Ink, the Windows-only ink library, which drives the pen platform through
// native code and cannot run here. It holds the ink in memory, collects no pen input and recognises
// no gestures. For the clipboard it writes the strokes as plain text in place of the library's binary
// Ink Serialized Format: one line a stroke, "<colour as ARGB int> <width> <x>,<y> <x>,<y> ...".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    [Flags]
    public enum InkClipboardFormats
    {
        InkSerializedFormat = 1
    }

    [Flags]
    public enum InkClipboardModes
    {
    }

    public enum ApplicationGesture
    {
        AllGestures
    }

    public class DrawingAttributes
    {
        public Color Color { get; set; } = Color.Black;
        public float Width { get; set; }
    }

    public class Stroke
    {
        internal Point[] points;

        public DrawingAttributes DrawingAttributes { get; } = new DrawingAttributes();
    }

    public class Strokes
    {
        internal List<Stroke> items = new List<Stroke>();
    }

    public class Ink
    {
        public Strokes Strokes { get; } = new Strokes();

        public Stroke CreateStroke(Point[] points)
        {
            Stroke stroke = new Stroke();
            stroke.points = (Point[])points.Clone();
            Strokes.items.Add(stroke);
            return stroke;
        }

        public void ClipboardCopy(Strokes strokes, InkClipboardFormats formats, InkClipboardModes modes)
        {
            if ((formats & InkClipboardFormats.InkSerializedFormat) == 0)
                return;
            StringBuilder text = new StringBuilder();
            foreach (Stroke stroke in strokes.items) {
                text.Append(stroke.DrawingAttributes.Color.ToArgb());
                text.Append(' ').Append(stroke.DrawingAttributes.Width.ToString(CultureInfo.InvariantCulture));
                foreach (Point point in stroke.points)
                    text.Append(' ').Append(point.X).Append(',').Append(point.Y);
                text.Append('\n');
            }
            DataObject data = new DataObject();
            data.SetData("Ink Serialized Format", new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())));
            Clipboard.SetDataObject(data, true);
        }
    }

    public class InkCollector
    {
        public InkCollector(IntPtr handle)
        {
        }

        public DrawingAttributes DefaultDrawingAttributes { get; } = new DrawingAttributes();
        public Ink Ink { get; } = new Ink();
        public bool Enabled { get; set; }

        // There is no gesture recogniser to switch.
        public void SetGestureStatus(ApplicationGesture gesture, bool listen)
        {
        }
    }
}
