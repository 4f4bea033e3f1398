#region Using directives

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
#endregion

namespace Bralavan.Qxr.Controls
{
    /// <summary>
    /// Prints the text of a RichTextBox in its font, with a header and a footer on every page.
    /// </summary>
    public class RichTextBoxDocument : PrintDocument
    {
        #region Variables
        private RichTextBox                m_RichTextBox;
        private string                     m_sHeader                  = string.Empty;
        private string                     m_sFooter                  = string.Empty;
        private string[]                   m_sLines;
        private int                        m_iPage;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the print document.
        /// </summary>
        /// <param name="RichTextBox">The box whose text is printed.</param>
        public RichTextBoxDocument(RichTextBox RichTextBox)
        {
            m_RichTextBox = RichTextBox;
            // The page settings are those of the printer settings, so what the page setup dialog
            // changes goes along with the PrinterSettings that Document keeps.
            DefaultPageSettings = PrinterSettings.DefaultPageSettings;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Header on every page; parts separated by a tab are placed left, centre and right.
        /// </summary>
        public string Header
        {
            set
            {
                m_sHeader = value;
            }
        }

        /// <summary>
        /// Footer on every page, like the header; "[page]" and "[pages]" are filled with the page
        /// number and the page count.
        /// </summary>
        public string Footer
        {
            set
            {
                m_sFooter = value;
            }
        }

        /// <summary>
        /// Starts the print at the first page.
        /// </summary>
        /// <param name="e">Print arguments.</param>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            DefaultPageSettings = PrinterSettings.DefaultPageSettings;
            m_sLines = m_RichTextBox.Lines;
            m_iPage = 0;
        }

        /// <summary>
        /// Prints one page: the header above the margin, the lines that fit within the margins and
        /// the footer below it.
        /// </summary>
        /// <param name="e">Page arguments.</param>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            // The page is drawn in points, because Mono's printer graphics places text in points
            // whatever the page unit; the margins come in hundredths of an inch.
            e.Graphics.PageUnit = GraphicsUnit.Point;
            RectangleF myBounds = new RectangleF(e.MarginBounds.X * 0.72F, e.MarginBounds.Y * 0.72F, e.MarginBounds.Width * 0.72F, e.MarginBounds.Height * 0.72F);
            Font myFont = m_RichTextBox.Font;
            float fLineHeight = myFont.GetHeight(e.Graphics);
            int iLinesPerPage = Math.Max(1, (int)(myBounds.Height / fLineHeight));
            int iPages = Math.Max(1, (m_sLines.Length + iLinesPerPage - 1) / iLinesPerPage);
            m_iPage++;

            DrawPageText(e.Graphics, m_sHeader, myBounds, myBounds.Top - 2 * fLineHeight, iPages);
            DrawPageText(e.Graphics, m_sFooter, myBounds, myBounds.Bottom + fLineHeight, iPages);

            // Text is drawn at a point and clipped to the margins: Mono's printer graphics draws no
            // text into a layout rectangle.
            e.Graphics.SetClip(myBounds);
            int iLine = (m_iPage - 1) * iLinesPerPage;
            for (int iRow = 0; iRow < iLinesPerPage && iLine < m_sLines.Length; iRow++, iLine++)
            {
                e.Graphics.DrawString(m_sLines[iLine], myFont, Brushes.Black, myBounds.Left, myBounds.Top + iRow * fLineHeight);
            }
            e.Graphics.ResetClip();

            e.HasMorePages = (m_iPage < iPages);
        }

        /// <summary>
        /// Draws a header or footer: its tab separated parts left, centre and right.
        /// </summary>
        /// <param name="Graphics">The page.</param>
        /// <param name="Text">The header or footer.</param>
        /// <param name="Bounds">The margins of the page.</param>
        /// <param name="Top">The top of its row.</param>
        /// <param name="Pages">The page count.</param>
        private void DrawPageText(Graphics Graphics, string Text, RectangleF Bounds, float Top, int Pages)
        {
            string[] sParts = Text.Replace("[page]", m_iPage.ToString()).Replace("[pages]", Pages.ToString()).Split('\t');
            for (int iPart = 0; iPart < sParts.Length && iPart < 3; iPart++)
            {
                // The free width is shared out as none, half and all of it before the part.
                float fFreeWidth = Bounds.Width - Graphics.MeasureString(sParts[iPart], m_RichTextBox.Font).Width;
                Graphics.DrawString(sParts[iPart], m_RichTextBox.Font, Brushes.Black, Bounds.Left + fFreeWidth * iPart / 2, Top);
            }
        }
        #endregion
    }
}
