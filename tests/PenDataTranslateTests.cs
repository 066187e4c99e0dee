using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PenDataTranslate.Tests
{
    // One class, as all runs share one clipboard and one window system.
    public class PenDataTranslateTests
    {
        private const string Header = "StrokeDataToText Version 1 0\n";

        // Starts the program as its user does, on a file of this text, and returns the ink text
        // it left on the clipboard, or null.
        private static string Run(string fileText)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, fileText);
            Clipboard.Clear();
            Main(path);
            File.Delete(path);
            return ClipboardInk();
        }

        private static void Main(params string[] args)
        {
            typeof(PenDataTranslate).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { args });
        }

        private static string ClipboardInk()
        {
            MemoryStream ink = Clipboard.GetDataObject()?.GetData("Ink Serialized Format") as MemoryStream;
            return ink == null ? null : Encoding.UTF8.GetString(ink.ToArray());
        }

        [Fact]
        public void CopiesTheFilesStrokesToTheClipboardAsInk()
        {
            string ink = Run(Header + "2 -16777216 2\n10 20 0\n30 40 0\n3 -65536 5\n1 2 0\n3 4 0\n5 6 0\n");
            Assert.Equal("-16777216 2 10,20 30,40\n-65536 5 1,2 3,4 5,6\n", ink);
        }

        [Theory]
        [InlineData("StrokeDataToText Version 2 0\n")]
        [InlineData("StrokeDataToText Version 1 0 x\n")]
        public void LeavesNothingWhenTheHeaderDoesNotMatch(string header)
        {
            Assert.Null(Run(header + "1 -16777216 2\n10 20 0\n"));
        }

        [Theory]
        // A width of 0 stops reading and keeps the strokes before it.
        [InlineData("1 -16777216 2\n1 1 0\n1 255 0\n5 5 0\n1 255 3\n6 6 0\n", "-16777216 2 1,1\n")]
        // A short point line drops its stroke, and the next line is read as a stroke header.
        [InlineData("2 255 1\n1 2 0\n3 4\n1 -16777216 3\n7 8 0\n", "-16777216 3 7,8\n")]
        public void AppliesTheStrokeRules(string strokes, string ink)
        {
            Assert.Equal(ink, Run(Header + strokes));
        }

        [Fact]
        public void WithoutAnArgumentExitsWithoutAForm()
        {
            // A form would read the file of the run before again.
            Run(Header + "1 -16777216 2\n10 20 0\n");
            Clipboard.Clear();
            Main();
            Assert.Null(ClipboardInk());
        }
    }
}
