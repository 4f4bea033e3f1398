/*
 * Checks RichTextBoxDocument printing with PreviewPrintController, which draws each page to an
 * image without a printer. Pages are compared byte for byte as PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Bralavan.Qxr.Controls;
using Xunit;

namespace Bralavan.Qxr.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// Prints the box to the screen, as Print Preview does, and returns each page as PNG.
        /// </summary>
        private static byte[][] Preview(RichTextBox Box, string Footer, PrinterSettings Settings)
        {
            RichTextBoxDocument myDocument = new RichTextBoxDocument(Box);
            myDocument.Header = "\tDocument test.xml";
            myDocument.Footer = Footer;
            myDocument.PrinterSettings = Settings;
            PreviewPrintController myController = new PreviewPrintController();
            myDocument.PrintController = myController;
            myDocument.Print();
            // Each page's image is saved to PNG so two renderings can be compared as byte arrays.
            return myController.GetPreviewPageInfo().Select(p =>
            {
                MemoryStream myPng = new MemoryStream();
                p.Image.Save(myPng, ImageFormat.Png);
                return myPng.ToArray();
            }).ToArray();
        }

        [Fact]
        public void PagesCountAndNumberTheirFootersAndKeepThePageSettings()
        {
            RichTextBox myBox = new RichTextBox { Font = new Font("Courier New", 9.75F), Text = string.Join("\n", Enumerable.Range(0, 100).Select(Ui.Item)) };
            // The default settings, taken before any page setup, serve as the portrait baseline.
            PrinterSettings myPortrait = new RichTextBoxDocument(myBox).PrinterSettings;
            // What the page setup dialog changes on OK, before Document keeps its PrinterSettings.
            RichTextBoxDocument myPageSetup = new RichTextBoxDocument(myBox);
            // A landscape page is shorter, so the same 100 lines must take more pages than in
            // portrait.
            myPageSetup.DefaultPageSettings.Landscape = true;

            byte[][] myPages = Preview(myBox, "left\tPage [page] of [pages]", myPageSetup.PrinterSettings);
            Assert.True(myPages.Length > Preview(myBox, "", myPortrait).Length);
            for (int iPage = 0; iPage < myPages.Length; iPage++)
            {
                // Each page rendered with [page] and [pages] must be identical to the same page
                // rendered with the literal number and count, so both placeholders are replaced on
                // every page.
                byte[] myExpected = Preview(myBox, "left\tPage " + (iPage + 1) + " of " + myPages.Length, myPageSetup.PrinterSettings)[iPage];
                Assert.Equal(myExpected, myPages[iPage]);
            }
        }
    }
}
