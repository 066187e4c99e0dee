/*
 * Reads a stroke text file named on the command line, rebuilds its strokes as ink on a form of
 * opacity 0, copies that ink to the clipboard in ink serialized format, and then exits. Main
 * starts the form only when an argument is given. Load creates the ink collector on the form's
 * handle, and the first Activated event opens the file, checks its header, adds the strokes and
 * copies them. The file name sits in a static field set before the form exists, and bLoad keeps
 * the work to one activation.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Ink;
using Microsoft.Win32;

namespace PenDataTranslate
{
    public class PenDataTranslate : System.Windows.Forms.Form
    {
        // Ink-related fields
        private const float MediumInkWidth = 100.0f;
        /// <summary>
        /// Set by Main before Application.Run and read in the Activated handler.
        /// </summary>
        static string strTxtFileName;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Microsoft.Ink.InkCollector myInkCollector = null;
        /// <summary>
        /// Activated can fire again each time the window regains focus, so this flag is set before
        /// the file is opened, making the read and copy happen once.
        /// </summary>
        private bool bLoad = false;

        public PenDataTranslate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "PenDataTranslate";
            this.Opacity = 0;
            this.Text = "PenDataTranslate";
            this.Load += new System.EventHandler(this.PenDataTranslate_Load);
            this.Activated += new System.EventHandler(this.PenDataTranslate_Activated);
        }

        #endregion
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) 
        {
            // With no argument no form is created, and the program ends without touching the
            // clipboard.
            if (args.Length != 0) {
                strTxtFileName = args[0];
                Application.Run(new PenDataTranslate());
            }
        }

        private void PenDataTranslate_Load(object sender, System.EventArgs e) {
            // Load runs before the first Activated event, so the collector exists by the time
            // ReadPointData and CopyInkToClipboard use it.
            myInkCollector = new Microsoft.Ink.InkCollector(this.Handle);
            myInkCollector.DefaultDrawingAttributes.Width = MediumInkWidth;
        }
        /// <summary>
        /// Consumes exactly the first line, so ReadPointData starts at the first stroke header.
        /// Splitting on single spaces means a doubled space yields an empty token and fails the
        /// check.
        /// </summary>
        private bool CheckTxtFileVersion(StreamReader sr) {
            string line;
            string strTok = " ";
            char[] charTok = strTok.ToCharArray();
            line = sr.ReadLine();
            if (line == null)
                return false;
            if (line.Length == 0)
                return false;
            // A count of 4 puts the rest of the line into the fourth
            // token. So "StrokeDataToText Version 1 0 x" fails the "0" check.
            string[] tokens = line.Split(charTok, 4);
            if (tokens.Length != 4)
                return false;
            int i = 0;
            foreach ( string token in tokens ) {
                if ( i == 0 ) {        // "StrokeDataToText"
                    if ( token != "StrokeDataToText")
                        return false;
                } else if (i== 1) {    // "Version"
                    if ( token != "Version" )
                        return false;
                } else if ( i == 2 ) { // version No        1
                    if (token != "1")
                        return false;
                }else if (i == 3) {  // image resolution 0
                        if (token != "0")
                            return false;
                }
                i++;
            }
            return true;
        }
        /// <summary>
        /// Each record is a header line "points colour width" followed by that many "x y z" lines.
        /// Reading stops at end of file, a blank line, a header with fewer than three tokens, or a
        /// zero point count. A non-numeric token makes Convert.ToInt32 throw, and this method does
        /// not catch it.
        /// </summary>
        private void ReadPointData(StreamReader sr)
        {
            string line;
            string strTok = " ";
            char[] charTok = strTok.ToCharArray();

            int nPoints = 0;
            int nColor = 0;
            int nWidth = 0;
            while (true) {
                line = sr.ReadLine();
                if (line == null)
                    break;
                if (line.Length == 0)
                    break;
                // The third token holds the rest of the line. "5 255 2"
                // gives 5 points, colour 255 and width 2.
                string[] tokens = line.Split(charTok, 3);
                // With a limit of 3, fewer tokens come back only when the line has fewer than two
                // spaces. For example, "5 255" ends reading.
                if (tokens.Length != 3)
                    break;
                int i = 0;
                foreach ( string token in tokens ) {
                    int num = Convert.ToInt32( token );
                    if ( i == 0 ) {        // number of points per stroke
                        nPoints = num;
                    }
                    else if (i==1) {       // color of the stroke
                        nColor = num;
                    }
                    else if ( i == 2 )  // width of the stroke
                    {
                        nWidth = num;
                    }
                    i++;
                }
                if (nPoints == 0)
                    break;       // there is no point at that stroke

                // Strokes added before this one stay, and the caller still copies them.
                if (nWidth == 0)
                    return; //  error: width has to be greater than 0

                Point[] myPoints = new Point[nPoints];
                int k;
                for (k=0; k < nPoints; k++)
                {
                    line = sr.ReadLine();
                    if (line == null)
                        break;
                    // The third field is parsed but unused. For example, "10 20 0" gives Point(10,
                    // 20), while "10 20 0 1" throws because "0 1" is not an integer.
                    string[] values = line.Split(charTok, 3);
                    if (values.Length != 3)
                        break;
                    Point tempPoint = new Point(0, 0);
                    int idx = 0;
                    foreach ( string value in values ) {
                        int num = Convert.ToInt32(value);
                        if ( idx == 0 ) { // represents x
                            tempPoint.X = num;
                        }
                        else if ( idx == 1 ) { // represents y
                            tempPoint.Y = num;
                        }
                        else { // unknown
                        }    
                        idx++;
                    }
                    myPoints[k] = tempPoint;
                }
                // k reaches nPoints only if every point line was read, so a short stroke is
                // dropped. After a malformed point line the outer loop reads the following line as
                // a new header.
                if (k == nPoints)
                {
                    // Create a stroke with these points
                    Microsoft.Ink.Stroke myStroke = myInkCollector.Ink.CreateStroke(myPoints);
                    // The integer is taken as packed ARGB. For example, 255 gives alpha 0, red 0,
                    // green 0, blue 255, so a value with a zero top byte has zero alpha.
                    myStroke.DrawingAttributes.Color = Color.FromArgb(nColor);
                    myStroke.DrawingAttributes.Width = nWidth;
                }
            }
        }
        private void CopyInkToClipboard( Microsoft.Ink.InkClipboardModes clipboardModes )
        {
            // Pass the specified selection to the Ink Collector object's 
            // ClipboardCopy method, using the cut mode flag and the 
            // Microsoft Ink encoding flag.
            Microsoft.Ink.InkClipboardFormats myClipboardFormats = 0;
            // Only the ink serialized format is requested. No bitmap or metafile format is placed
            // on the clipboard.
            myClipboardFormats |= Microsoft.Ink.InkClipboardFormats.InkSerializedFormat;

            // Copies every stroke in the collector's ink, which here is only what ReadPointData
            // created.
            myInkCollector.Ink.ClipboardCopy(myInkCollector.Ink.Strokes, myClipboardFormats, clipboardModes);
        }
        private void PenDataTranslate_Activated(object sender, System.EventArgs e) {
            if ( bLoad )
                return;
            bLoad = true;

            using (StreamReader sr = new StreamReader(strTxtFileName)) {
                if (CheckTxtFileVersion(sr)) {
                    // The collector is disabled while strokes are added and enabled again before
                    // the copy.
                    myInkCollector.Enabled = false;
                    ReadPointData(sr);
                    myInkCollector.Enabled = true;
                    // Zero passes no clipboard mode flags.
                    CopyInkToClipboard(0);
                }
            }
            // Reached whether or not the header matched. A missing file makes the StreamReader
            // constructor throw before this line.
            Application.Exit();
        }

        /// <summary>
        /// Turns off recognition of each application gesture on the given collector.
        /// </summary>
        private void ClearAppGestures(Microsoft.Ink.InkCollector theInkCollector)
        {
            Microsoft.Ink.ApplicationGesture myAppGesture = Microsoft.Ink.ApplicationGesture.AllGestures;
            // GetValues returns every member of the enum, AllGestures included, so the starting
            // value only supplies the type.
            System.Array myGestureValues = System.Enum.GetValues(myAppGesture.GetType());

            foreach (Microsoft.Ink.ApplicationGesture gesture in myGestureValues)
            {
                theInkCollector.SetGestureStatus(gesture, false);
            }    
        }
    }
}
