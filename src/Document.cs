/*
 * Shows a large XML file one portion at a time in a rich text box, with a separate vertical
 * scrollbar in place of the box's own scrolling. When the form is first shown, DocumentChanged
 * creates a QuickXmlReader for the file, subscribes to its reader's events and starts reading. The
 * reader's callbacks use Invoke to run FirstPresentation, EndParsing or ErrorOccured on the form's
 * thread: the first fills the box with the opening fragment, the second sets the scroll range and
 * enables the menu items. From then on, every change of documentScroll.Value, whether from the
 * wheel, keys, the jump dialog or Scroll, goes through ScrollToLine, which loads the portion
 * starting at that line. The scroll range depends on the reader's LineCount and on VisibleLines,
 * which CalculateVisibleLines measures from the box's size.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using Bralavan.Qxr.Streamer;
using Bralavan.Qxr.Streamer.EventArguments;
using Bralavan.Qxr;
using Bralavan.Qxr.Library.RichText;
using System.Text;
using Bralavan.Qxr.Controls;
#endregion

namespace Bralavan.Qxr.Forms
{
    /// <summary>
    /// My document.
    /// </summary>
    public class Document : DockContent
    {
        #region Variables
        /// <summary>
        /// Path of the shown file; CreateStreamObject and FileInformation both read it, so it must
        /// be set before the first load.
        /// </summary>
        private string                     m_sDocumentFilename;
        /// <summary>
        /// Reader of the current file; null until the first load, disposed and replaced on every
        /// reload. Its LineCount and VisibleLines decide the scroll range.
        /// </summary>
        private QuickXmlReader             m_Stream;
        private System.DateTime            m_dLoadingStarted          = System.DateTime.MinValue;

        /// <summary>
        /// Settings accepted in the print or page setup dialog, kept so the next print, preview or
        /// dialog starts from them; null until one is accepted.
        /// </summary>
        private PrinterSettings            m_PrinterSettings;
        private Font                       m_MarkFont;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.RichTextBox rtXml;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statDocument;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblDocumentInfo;
        private System.Windows.Forms.ToolStripStatusLabel lblLineInfo;
        private System.Windows.Forms.ToolStripProgressBar prgSearching;
        private System.Windows.Forms.ToolStripMenuItem jumpToToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wordWrapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.PrintDialog pdSelectPrinter;
        private System.Windows.Forms.ToolStripMenuItem pageSettingsToolStripMenuItem;
        private System.Windows.Forms.PageSetupDialog psPageSettings;
        /// <summary>
        /// Its Value is the document line shown at the top of the box. LargeChange is 1, so the
        /// thumb can reach Maximum itself and the last screen can be scrolled to.
        /// </summary>
        private System.Windows.Forms.VScrollBar documentScroll;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the document.
        /// </summary>
        public Document()
        {
            // Must run first, because the bold mark font is built from rtXml.Font.
            InitializeComponent();
            // One bold font serves every marked phrase of this window; Dispose releases it.
            m_MarkFont = new Font(rtXml.Font, FontStyle.Bold);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Documentname wat is read- of write.
        /// </summary>
        public string DocumentFilename
        {
            // Storing a new name reloads at once only when a reader already exists; before the
            // form is shown, Document_Shown does the first load, so the file is not read twice.
            set
            {
                // Stored before DocumentChanged, which reads the field to open the reader and fill
                // the labels.
                m_sDocumentFilename = value;
                if (m_Stream != null)
                {
                    DocumentChanged();
                }
            }
            get
            {
                return m_sDocumentFilename;
            }
        }

        /// <summary>
        /// De reader.
        /// </summary>
        public QuickXmlReader XmlReadStream
        {
            get
            {
                // Null before the first load and replaced on each reload, so a caller should fetch
                // it again rather than keep it.
                return m_Stream;
            }
        }
        #endregion

        #region Events on document
        /// <summary>
        /// Load the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void Document_Load(object sender, EventArgs e)
        {
            // Stays disabled until FirstPresentation puts the first fragment in the box.
            rtXml.Enabled = false;
            // The wheel moves documentScroll instead of the box's own view, so it goes through the
            // same reload path as the scrollbar.
            rtXml.MouseWheel += new MouseEventHandler(rtXml_MouseWheel);
        }

        /// <summary>
        /// Shown the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void Document_Shown(object sender, EventArgs e)
        {
            // First load of the file, made once the window is shown.
            DocumentChanged();
        }

        /// <summary>
        /// Closing the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void Document_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The reader is released here on closing; Dispose of the form does not release it.
            if (m_Stream != null)
            {
                m_Stream.Dispose();
            }

            System.GC.Collect();
        }

        /// <summary>
        /// The scroll on the document is changed.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void documentScroll_ValueChanged(object sender, EventArgs e)
        {
            // Every change of Value, from any source, reloads the box with the portion starting at
            // that line.
            ScrollToLine(documentScroll.Value);
        }

        /// <summary>
        /// Resized the window.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void rtXml_Resize(object sender, EventArgs e)
        {
            // Attached to SizeChanged: under Mono the box lays out its text anew only after Resize.
            CalculateVisibleLines();
        }

        /// <summary>
        /// Uses the mouse wheel to scroll through the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void rtXml_MouseWheel(object sender, MouseEventArgs e)
        {
            if (documentScroll.Enabled)
            {
                // A standard wheel notch gives a Delta of 120, so one notch up gives 120 / 10 * -1
                // = -12 and moves twelve lines toward the start; a notch down moves twelve lines
                // toward the end.
                int iDirection = ((e.Delta /10) * -1);

                // Steps that stay in range are applied as they are; otherwise the value is
                // clamped. Example: Value 5 and a step of -12 give -7, below Minimum 0, so Value
                // becomes 0.
                if (iDirection + documentScroll.Value <= documentScroll.Maximum &&
                    iDirection + documentScroll.Value >= documentScroll.Minimum)
                {
                    documentScroll.Value += iDirection;
                }
                else
                {
                    if (iDirection + documentScroll.Value > documentScroll.Maximum)
                    {
                        documentScroll.Value = documentScroll.Maximum;
                    }

                    if (iDirection + documentScroll.Value < documentScroll.Minimum)
                    {
                        documentScroll.Value = documentScroll.Minimum;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the keyboard to navigate through the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void rtXml_KeyDown(object sender, KeyEventArgs e)
        {
            // Moves documentScroll, whose ValueChanged loads the new portion.
            KeyboardMovement(e.KeyCode);
            // The new portion already starts at the new top line, so the box must not move its
            // caret and view by these keys as well.
            e.Handled = (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next);
        }

        /// <summary>
        /// Closing the Document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseDocument();
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">arguments.</param>
        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A print after an earlier print or page setup starts with the settings chosen then.
            if (m_PrinterSettings != null)
            {
                pdSelectPrinter.PrinterSettings = m_PrinterSettings;
            }

            if(pdSelectPrinter.ShowDialog(this) == DialogResult.OK)
            {
                // Built on rtXml, which at this point holds only the portion loaded for the
                // current top line.
                Bralavan.Qxr.Controls.RichTextBoxDocument mydocumentPrint = new Bralavan.Qxr.Controls.RichTextBoxDocument(this.rtXml);
                mydocumentPrint.Header = string.Format("\tDocument {0}", this.m_sDocumentFilename);
                mydocumentPrint.Footer = string.Format("{0}\t{1}\tPage [page] of [pages]", DateTime.Today.ToShortDateString(), DateTime.Now.ToShortTimeString());

                // Kept for the next print, preview or page setup.
                m_PrinterSettings = pdSelectPrinter.PrinterSettings;
                mydocumentPrint.PrinterSettings = this.m_PrinterSettings;
                mydocumentPrint.Print();
            }
        }

        /// <summary>
        /// Page settings for printing.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Arguments.</param>
        private void pageSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The page setup dialog needs a document to work on; only the printer settings it
            // returns are kept.
            Bralavan.Qxr.Controls.RichTextBoxDocument mydocumentPageSetup = new Bralavan.Qxr.Controls.RichTextBoxDocument(this.rtXml);
            this.psPageSettings.Document = mydocumentPageSetup;
            if (this.psPageSettings.ShowDialog(this) == DialogResult.OK)
            {
                m_PrinterSettings = this.psPageSettings.PrinterSettings;
            }
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Event arguments.</param>
        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same header and footer as a real print, but there is no printer dialog; stored
            // settings are used when there are any.
            Bralavan.Qxr.Controls.RichTextBoxDocument mydocumentPrint = new Bralavan.Qxr.Controls.RichTextBoxDocument(this.rtXml);
            mydocumentPrint.Header = string.Format("\tDocument {0}", this.m_sDocumentFilename);
            mydocumentPrint.Footer = string.Format("{0}\t{1}\tPage [page] of [pages]", DateTime.Today.ToShortDateString(), DateTime.Now.ToShortTimeString());

            if (m_PrinterSettings != null)
            {
                mydocumentPrint.PrinterSettings = m_PrinterSettings;
            }

            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = mydocumentPrint;
                dialog.ShowDialog(this);
            }
            
        }

        /// <summary>
        /// Always setup a readstream when document must be rescanned.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some args.</param>
        private void refreshDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Input is blocked while the old reader is disposed and a new one starts reading.
            this.Enabled = false;

            // Only the reader is rebuilt; FileInformation is not called, so the title and size
            // labels keep their earlier values.
            CreateStreamObject();

            this.Enabled = true;
        }

        /// <summary>
        /// Jump directly to a linenumber.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some event args.</param>
        private void jumpToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GotoLineNumber();
        }

        /// <summary>
        /// Enabling/Disable wordwrap.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some event args.</param>
        private void wordWrapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the opposite of the current check mark; SwapLineWrap sets the mark to match.
            SwapLineWrap(!wordWrapToolStripMenuItem.Checked);
        }
        #endregion

        #region Functions for creating and scanning for the first time
        /// <summary>
        /// Document is changed.
        /// </summary>
        private void DocumentChanged()
        {
            // Starts the reload first, then refreshes the title, label and tooltip from the file
            // on disk.
            CreateStreamObject();

            FileInformation();
        }

        /// <summary>
        /// Creating a new streamobject.
        /// </summary>
        private void CreateStreamObject()
        {
            lblStatus.Text = "Start loading the document...";

            // The old reader goes before its replacement; its handlers stay attached to the old
            // reader and are not removed.
            if (m_Stream != null)
            {
                m_Stream.Dispose();
            }

            // A range of 0 to 100 holds until FirstPresentation, CalculateVisibleLines or
            // EndParsing sets it from the new line count.
            this.documentScroll.Maximum = 100;
            this.documentScroll.Value = 0;

            m_Stream = new QuickXmlReader(m_sDocumentFilename);
            // All three handlers are attached before StartReadingDocument, so no event from the
            // reading is missed.
            m_Stream.Reader.ErrorOccured += new QuickStreamReader.ErrorOccuredEventHandler(Reader_ErrorOccured);
            m_Stream.Reader.EndParsing += new QuickStreamReader.EndParsingEventHandler(Reader_EndParsing);
            m_Stream.Reader.ReadyForPresentation += new QuickStreamReader.ReadyForPresentationEventHandler(Reader_ReadyForPresentation);
            m_Stream.Reader.StartReadingDocument();
        }

        /// <summary>
        /// Ready with the first 30 lines.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Event arguments.</param>
        void Reader_ReadyForPresentation(object sender, ReadyForPresentationEventArgs e)
        {
            // Invoke waits until FirstPresentation has run on the form's thread, since the box may
            // only be touched there.
            Invoke(new OnFirstPresentation(FirstPresentation), new object[] { e.RtfFragment });
        }

        /// <summary>
        /// End of document is reached.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Event arguments.</param>
        private void Reader_EndParsing(object sender, EventArgs e)
        {
            // Also waits for EndParsing to finish on the form's thread before the reader goes on.
            Invoke(new OnEndParsing(EndParsing));
        }

        /// <summary>
        /// Error occured in the stream.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Event arguments.</param>
        private void Reader_ErrorOccured(object sender, ErrorOccuredEventArgs e)
        {
            // Same thread hand-off as for the other reader callbacks.
            Invoke(new OnErrorOccured(ErrorOccured), new object[] { e.Error.Message });
        }

        /// <summary>
        /// get some info about the file.
        /// </summary>
        private void FileInformation()
        {
            // For a missing file the title, label and tooltip keep whatever they showed before.
            if (File.Exists(m_sDocumentFilename))
            {
                FileInfo myDocument = new FileInfo(m_sDocumentFilename);
                this.Text = myDocument.Name;

                string sFileSize = string.Empty;

                //Get the file size...
                long iFileSize = myDocument.Length;
                float fFilesize = 0;

                // 1073741824 is 1024 * 1024 * 1024. Example: 1572864 bytes is below that but at
                // least 1048576, so it shows as "1.5 Mb"; the "#.##" format drops trailing zeros,
                // so 2097152 bytes shows as "2 Mb".
                if (iFileSize >= 1073741824)
                {
                    fFilesize = (float)iFileSize / 1073741824F;
                    sFileSize = fFilesize.ToString("#.##") + " Gb";
                }
                else if (iFileSize >= (1024 * 1024))
                {
                    fFilesize = (float)iFileSize / (1024 * 1024);
                    sFileSize = fFilesize.ToString("#.##") + " Mb";
                }
                else if (iFileSize >= 1024)
                {
                    fFilesize = (float)iFileSize / 1024;
                    sFileSize = fFilesize.ToString("#.##") + " Kb";
                }
                else if (iFileSize < 1024)
                {
                    // Each threshold includes its own boundary, so exactly 1024 bytes shows as
                    // "1 Kb" and only smaller sizes as bytes.
                    sFileSize = iFileSize.ToString() + " Bytes";
                }

                // Tooltip text, one line per property; the last line has no line break.
                StringBuilder strFileInformation = new StringBuilder();

                //filename
                strFileInformation.Append("Filename : ");
                strFileInformation.Append(myDocument.Name);
                strFileInformation.Append(Environment.NewLine);
                //size
                strFileInformation.Append("File size : ");
                strFileInformation.Append(sFileSize);
                strFileInformation.Append(Environment.NewLine);
                //Read only
                strFileInformation.Append("Read only : ");
                strFileInformation.Append(myDocument.IsReadOnly);
                strFileInformation.Append(Environment.NewLine);
                //LastUsed
                strFileInformation.Append("Last accessed : ");
                // A fixed day-month-year pattern, whatever the user's date order.
                strFileInformation.Append(myDocument.LastAccessTime.ToString("dd-MM-yyyy HH:mm:ss"));
                strFileInformation.Append(Environment.NewLine);
                //LastChanged
                strFileInformation.Append("Last modified : ");
                strFileInformation.Append(myDocument.LastWriteTime.ToString("dd-MM-yyyy HH:mm:ss"));

                // The full details go in the tooltip; the label shows only the name and size.
                lblDocumentInfo.ToolTipText = strFileInformation.ToString();
                lblDocumentInfo.Text = myDocument.Name + " : " + sFileSize;
            }
        }

        /// <summary>
        /// Reports an error of the reader.
        /// </summary>
        /// <param name="Message">The error message.</param>
        private void ErrorOccured(string Message)
        {
            // The error text replaces the loading message in the status bar; nothing else is
            // reset.
            lblStatus.Text = Message;
        }

        /// <summary>
        /// First presentation of the data.
        /// </summary>
        /// <param name="RtfText">The rich text to show.</param>
        private void FirstPresentation(string RtfText)
        {
            try
            {
                // The first fragment is shown while reading goes on, so the user sees text before
                // the end is reached.
                rtXml.Rtf = RtfText;
                rtXml.Enabled = true;

                // The scrollbar is usable only when there are more lines than fit in the box.
                documentScroll.Enabled = (m_Stream.LineCount > m_Stream.VisibleLines);

                // Measures the real number of lines that fit and reloads the portion to match.
                CalculateVisibleLines();
            }
            catch (Exception myEx)
            {
                // Shows the whole exception text with its stack trace; EndParsing shows only the
                // message.
                MessageBox.Show(myEx.ToString());
            }
        }

        /// <summary>
        /// End of parsing is reached.
        /// </summary>
        private void EndParsing()
        {
            try
            {
                int iDocumentEnd = m_Stream.LineCount - m_Stream.VisibleLines;
                // When the file fits on one screen the range falls back to 0, so no key or jump
                // moves the first line out of the view of the disabled scrollbar.
                documentScroll.Maximum = ((iDocumentEnd >= 1) ? iDocumentEnd : 0);

                documentScroll.Enabled = (m_Stream.LineCount > m_Stream.VisibleLines);
                rtXml.Enabled = true;

                // Shows the scrollbar value, which starts at 0.
                lblLineInfo.Text = "Line " + documentScroll.Value.ToString() + " of " + m_Stream.LineCount;
                // The load time in seconds, shown unformatted.
                lblStatus.Text = "Loading complete : " + m_Stream.Reader.LoadDuration.TotalSeconds.ToString();

                // Reloads the portion at the current top line now that the whole file has been
                // read.
                rtXml.Rtf = m_Stream.ReadRtfPortion(documentScroll.Value);

                // May set Maximum again from the measured number of visible lines.
                CalculateVisibleLines();

                // The menu items that need the whole document are only enabled once it is read.
                printToolStripMenuItem.Enabled = printPreviewToolStripMenuItem.Enabled = pageSettingsToolStripMenuItem.Enabled = true;
                // These items start disabled in InitializeComponent, so printing, jumping and
                // refreshing only become possible after the first full read.
                jumpToToolStripMenuItem.Enabled = refreshDocumentToolStripMenuItem.Enabled = true;
            }
            catch (Exception myEx)
            {
                MessageBox.Show(myEx.Message);
            }
        }
        #endregion

        #region Moving around functions
        /// <summary>
        /// Go to a line number.
        /// </summary>
        /// <param name="LineNumber">Line number to go to.</param>
        public void Scroll(int LineNumber)
        {
            // Numbers outside the scroll range are ignored without notice; an accepted number goes
            // through ValueChanged and ScrollToLine like any other move.
            if (LineNumber >= documentScroll.Minimum && LineNumber <= documentScroll.Maximum)
            {
                documentScroll.Value = LineNumber;
            }
        }

        /// <summary>
        /// Calculate the amount of visible lines.
        /// </summary>
        private void CalculateVisibleLines()
        {
            // With an empty box nothing can be measured, so VisibleLines and the range stay as
            // they were; disposed forms are skipped as well.
            if (!IsDisposed && rtXml.TextLength > 0)
            {
                // The characters at the top-left and bottom-left pixels give the first and last
                // lines the box can show at its current height.
                int iFirstVisibleIndex = rtXml.GetCharIndexFromPosition(new System.Drawing.Point(1, 1));
                int iLastVisibleIndex = rtXml.GetCharIndexFromPosition(new System.Drawing.Point(1, rtXml.Height - 1));

                int iFirstVisibleLine = rtXml.GetLineFromCharIndex(iFirstVisibleIndex);
                int iLastVisibleLine = rtXml.GetLineFromCharIndex(iLastVisibleIndex);

                // At least 30 lines are used. Example: a box spanning 40 lines uses 40, one
                // spanning 12 uses 30, so a small window still loads a full portion.
                int iVisibleLines = (iLastVisibleLine - iFirstVisibleLine) > 30 ? (iLastVisibleLine - iFirstVisibleLine) : 30;

                if (m_Stream != null)
                {
                    m_Stream.VisibleLines = iVisibleLines;
                    int iTotalLines = m_Stream.LineCount;

                    if (iTotalLines > iVisibleLines)
                    {
                        // Example: 500 lines with 30 visible give a Maximum of 470.
                        documentScroll.Maximum = iTotalLines - iVisibleLines;
                        documentScroll.Enabled = true;
                    }
                    else
                    {
                        documentScroll.Enabled = false;
                    }
                }

                if (m_Stream != null)
                {
                    // Reloads from the current top line so the portion fits the new size.
                    rtXml.Rtf = m_Stream.ReadRtfPortion(documentScroll.Value);
                }
            }
        }

        /// <summary>
        /// Moving functions with the keyboard.
        /// </summary>
        /// <param name="PressedKey">The key to use.</param>
        private void KeyboardMovement(Keys PressedKey)
        {
            // Only these four keys move the view; rtXml_KeyDown marks only them as handled, so the
            // box still gets all other keys.
            switch (PressedKey)
            {
                //Up
                case Keys.Up:
                    if (documentScroll.Value > documentScroll.Minimum)
                        documentScroll.Value -= 1;
                    break;
                //Down
                case Keys.Down:
                    if (documentScroll.Value < documentScroll.Maximum)
                        documentScroll.Value += 1;
                    break;
                //Page up
                case Keys.Prior:
                    // Page up by one screen, clamped at the start. Example: Value 20 with 30
                    // visible lines gives -10, not above Minimum, so Value becomes 0.
                    if (documentScroll.Value - m_Stream.VisibleLines > documentScroll.Minimum)
                        documentScroll.Value -= m_Stream.VisibleLines;
                    else
                        documentScroll.Value = documentScroll.Minimum;
                    break;
                //Page down
                case Keys.Next:
                    // Page down by one screen, clamped at the end. Example: Maximum 470, Value 450
                    // and 30 visible lines give 480, so Value becomes 470.
                    if (documentScroll.Value + m_Stream.VisibleLines <= documentScroll.Maximum)
                        documentScroll.Value += m_Stream.VisibleLines;
                    else
                        documentScroll.Value = documentScroll.Maximum;
                    break;
            }
        }

        /// <summary>
        /// Go directly to a line number.
        /// </summary>
        private void GotoLineNumber()
        {
            // The dialog is disposed as soon as it closes.
            using (LineJump myLineJump = new LineJump())
            {
                // The highest line offered is the scroll maximum, the last line that can still be
                // the top line.
                myLineJump.MaxLines = documentScroll.Maximum;
                if (myLineJump.ShowDialog(this) == DialogResult.OK)
                {
                    // Assigning Value raises ValueChanged, which loads the portion starting at the
                    // chosen line.
                    documentScroll.Value = myLineJump.JumpToLine;
                }
            }
        }
        #endregion

        #region Swapping and Closing functions
        /// <summary>
        /// Swap linewrap.
        /// </summary>
        /// <param name="Wrap">True for wordwrapping, otherwise false.</param>
        private void SwapLineWrap(bool Wrap)
        {
            // With wrapping on, long lines fold, so no horizontal bar is needed; vertical movement
            // always comes from documentScroll.
            rtXml.WordWrap = Wrap;
            wordWrapToolStripMenuItem.Checked = Wrap;
            rtXml.ScrollBars = Wrap ? RichTextBoxScrollBars.None : RichTextBoxScrollBars.Horizontal;
        }

        /// <summary>
        /// Close the current document.
        /// </summary>
        private void CloseDocument()
        {
            // Close raises FormClosing, where the reader is disposed.
            Close();
        }

        /// <summary>
        /// Scroll to a certain linenumber.
        /// </summary>
        /// <param name="LineNumber">Linenumber to go to.</param>
        private void ScrollToLine(int LineNumber)
        {
            if (m_Stream != null)
            {
                // The range is set again on each move from the reader's current counts. Example:
                // 1000 lines with 30 visible give 970.
                documentScroll.Maximum = (m_Stream.LineCount - m_Stream.VisibleLines);
                lblLineInfo.Text = "Line " + LineNumber + " of " + m_Stream.LineCount;
                // Replaces the whole content of the box, so marks added by MarkSearchedText are
                // lost on every move.
                rtXml.Rtf = m_Stream.ReadRtfPortion(LineNumber);
            }
        }
        #endregion

        /// <summary>
        /// Markup the searched text.
        /// </summary>
        public void MarkSearchedText()
        {
            if (m_Stream != null)
            {
                // Finds only the text of the loaded portion; RichTextBoxFinds.None makes the
                // search ignore case.
                int iNextPosition = rtXml.Find(m_Stream.Search.SearchPhrase, RichTextBoxFinds.None);
            
                // Each search starts one character after the last hit, so overlapping hits are
                // found too, for example "aa" at 0 and 1 in "aaa"; the loop ends when Find returns
                // -1.
                while (iNextPosition >= 0)
                {
                    rtXml.Select(iNextPosition, m_Stream.Search.SearchPhrase.Length);
                    rtXml.SelectionColor = Color.Red;
                    // Every hit shares the one bold font made in the constructor.
                    rtXml.SelectionFont = m_MarkFont;
                    iNextPosition = rtXml.Find(m_Stream.Search.SearchPhrase, iNextPosition + 1, RichTextBoxFinds.None);
                }
            }
        }

        #region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The mark font is released only on the managed dispose path, together with the
				// components.
				m_MarkFont.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Document));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jumpToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wordWrapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rtXml = new System.Windows.Forms.RichTextBox();
            this.statDocument = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblDocumentInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblLineInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.prgSearching = new System.Windows.Forms.ToolStripProgressBar();
            this.pdSelectPrinter = new System.Windows.Forms.PrintDialog();
            this.psPageSettings = new System.Windows.Forms.PageSetupDialog();
            this.documentScroll = new System.Windows.Forms.VScrollBar();
            this.menuStrip1.SuspendLayout();
            this.statDocument.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(632, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.pageSettingsToolStripMenuItem});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("closeToolStripMenuItem.Image")));
            this.closeToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Control)));
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Enabled = false;
            this.printToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripMenuItem.Image")));
            this.printToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control)));
            this.printToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Enabled = false;
            this.printPreviewToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printPreviewToolStripMenuItem.Image")));
            this.printPreviewToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.printPreviewToolStripMenuItem.Text = "Print Preview";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // pageSettingsToolStripMenuItem
            // 
            this.pageSettingsToolStripMenuItem.Enabled = false;
            this.pageSettingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pageSettingsToolStripMenuItem.Image")));
            this.pageSettingsToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.pageSettingsToolStripMenuItem.Name = "pageSettingsToolStripMenuItem";
            this.pageSettingsToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.pageSettingsToolStripMenuItem.Text = "Page settings";
            this.pageSettingsToolStripMenuItem.Click += new System.EventHandler(this.pageSettingsToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.jumpToToolStripMenuItem,
            this.refreshDocumentToolStripMenuItem});
            this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // jumpToToolStripMenuItem
            // 
            this.jumpToToolStripMenuItem.Enabled = false;
            this.jumpToToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("jumpToToolStripMenuItem.Image")));
            this.jumpToToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.jumpToToolStripMenuItem.Name = "jumpToToolStripMenuItem";
            this.jumpToToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
            this.jumpToToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.jumpToToolStripMenuItem.Text = "Jump &To";
            this.jumpToToolStripMenuItem.Click += new System.EventHandler(this.jumpToToolStripMenuItem_Click);
            // 
            // refreshDocumentToolStripMenuItem
            // 
            this.refreshDocumentToolStripMenuItem.Enabled = false;
            this.refreshDocumentToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("refreshDocumentToolStripMenuItem.Image")));
            this.refreshDocumentToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.refreshDocumentToolStripMenuItem.Name = "refreshDocumentToolStripMenuItem";
            this.refreshDocumentToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshDocumentToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.refreshDocumentToolStripMenuItem.Text = "&Refresh document";
            this.refreshDocumentToolStripMenuItem.Click += new System.EventHandler(this.refreshDocumentToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wordWrapToolStripMenuItem});
            this.viewToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // wordWrapToolStripMenuItem
            // 
            this.wordWrapToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.wordWrapToolStripMenuItem.Name = "wordWrapToolStripMenuItem";
            this.wordWrapToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control)));
            this.wordWrapToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.wordWrapToolStripMenuItem.Text = "Word wrap";
            this.wordWrapToolStripMenuItem.Click += new System.EventHandler(this.wordWrapToolStripMenuItem_Click);
            // 
            // rtXml
            // 
            this.rtXml.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtXml.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtXml.ForeColor = System.Drawing.Color.Maroon;
            this.rtXml.Location = new System.Drawing.Point(0, 0);
            this.rtXml.Name = "rtXml";
            this.rtXml.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Horizontal;
            this.rtXml.Size = new System.Drawing.Size(615, 429);
            this.rtXml.TabIndex = 0;
            this.rtXml.Text = "";
            this.rtXml.WordWrap = false;
            this.rtXml.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtXml_KeyDown);
            this.rtXml.SizeChanged += new System.EventHandler(this.rtXml_Resize);
            // 
            // statDocument
            // 
            this.statDocument.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.lblDocumentInfo,
            this.lblLineInfo,
            this.prgSearching});
            this.statDocument.Location = new System.Drawing.Point(0, 429);
            this.statDocument.Name = "statDocument";
            this.statDocument.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statDocument.ShowItemToolTips = true;
            this.statDocument.Size = new System.Drawing.Size(632, 24);
            this.statDocument.TabIndex = 2;
            this.statDocument.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.lblStatus.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(363, 19);
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDocumentInfo
            // 
            this.lblDocumentInfo.AutoToolTip = true;
            this.lblDocumentInfo.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.lblDocumentInfo.Margin = new System.Windows.Forms.Padding(3, 3, 0, 2);
            this.lblDocumentInfo.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.lblDocumentInfo.Name = "lblDocumentInfo";
            this.lblDocumentInfo.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblDocumentInfo.Size = new System.Drawing.Size(77, 19);
            this.lblDocumentInfo.Text = "Document";
            // 
            // lblLineInfo
            // 
            this.lblLineInfo.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.lblLineInfo.Margin = new System.Windows.Forms.Padding(3, 3, 0, 2);
            this.lblLineInfo.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.lblLineInfo.Name = "lblLineInfo";
            this.lblLineInfo.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblLineInfo.Size = new System.Drawing.Size(67, 19);
            this.lblLineInfo.Text = "Line info";
            // 
            // prgSearching
            // 
            this.prgSearching.AutoToolTip = true;
            this.prgSearching.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.prgSearching.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.prgSearching.Name = "prgSearching";
            this.prgSearching.Size = new System.Drawing.Size(100, 18);
            // 
            // pdSelectPrinter
            // 
            this.pdSelectPrinter.UseEXDialog = true;
            // 
            // documentScroll
            // 
            this.documentScroll.Dock = System.Windows.Forms.DockStyle.Right;
            this.documentScroll.Enabled = false;
            this.documentScroll.LargeChange = 1;
            this.documentScroll.Location = new System.Drawing.Point(615, 0);
            this.documentScroll.Name = "documentScroll";
            this.documentScroll.Size = new System.Drawing.Size(17, 429);
            this.documentScroll.TabIndex = 1;
            this.documentScroll.ValueChanged += new System.EventHandler(this.documentScroll_ValueChanged);
            // 
            // Document
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Controls.Add(this.rtXml);
            this.Controls.Add(this.documentScroll);
            this.Controls.Add(this.statDocument);
            this.Controls.Add(this.menuStrip1);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((((WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight) 
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop) 
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom) 
            | WeifenLuo.WinFormsUI.Docking.DockAreas.Document)));
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Document";
            this.Text = "Document";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Document_FormClosing);
            this.Load += new System.EventHandler(this.Document_Load);
            this.Shown += new System.EventHandler(this.Document_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statDocument.ResumeLayout(false);
            this.statDocument.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
        
        #region Delegates

        /// <summary>
        /// Used with Invoke to run the reader's callbacks on the form's thread; each has the same
        /// signature as its target method.
        /// </summary>
        private delegate void OnFirstPresentation(string RtfText);

        private delegate void OnEndParsing();

        private delegate void OnErrorOccured(string Message);
        #endregion
    }
}
