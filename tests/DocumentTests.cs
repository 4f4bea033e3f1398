/*
 * Tests one document window through the Ui helpers. Each test writes XML files with Ui.XmlFile and
 * opens them, waits with Ui.Loaded until the status bar says loading is complete, and then drives
 * menu items and the key and wheel handlers by reflection. It then checks the view's lines and the
 * status labels. The tests share the message loop that Ui.Until pumps, and the assembly attribute
 * in Ui.cs keeps them from running at the same time.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Bralavan.Qxr.Forms;
using Xunit;

namespace Bralavan.Qxr.Tests
{
    public class DocumentTests
    {
        [Fact]
        public void MenuItemsThatNeedTheWholeDocumentAreEnabledOnceItIsLoaded()
        {
            // The same five items must be disabled before the load finishes and enabled after it,
            // so an item added here has to follow that rule.
            string[] sItems = { "printToolStripMenuItem", "printPreviewToolStripMenuItem", "pageSettingsToolStripMenuItem", "jumpToToolStripMenuItem", "refreshDocumentToolStripMenuItem" };
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(100, Ui.Item)))
            {
                Form myDocument = myMain.MdiChildren[0];
                Assert.All(sItems, s => Assert.False(Ui.Get<ToolStripMenuItem>(myDocument, s).Enabled));
                Ui.Loaded(myDocument);
                Assert.All(sItems, s => Assert.True(Ui.Get<ToolStripMenuItem>(myDocument, s).Enabled));
            }
        }

        [Fact]
        public void KeysWheelAndATallerWindowMoveAndFillTheView()
        {
            // The first file has 1000 lines and is MdiChildren[0]; the 10-line file is
            // MdiChildren[1].
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(1000, Ui.Item), Ui.XmlFile(10, Ui.Item)))
            {
                Form mySmall = Ui.Loaded(myMain.MdiChildren[1]);
                Ui.Call(mySmall, "rtXml_KeyDown", Ui.View(mySmall), new KeyEventArgs(Keys.Down));
                Ui.Call(mySmall, "rtXml_KeyDown", Ui.View(mySmall), new KeyEventArgs(Keys.Next));
                Assert.Equal(Ui.Item(0), Ui.View(mySmall).Lines[0]);

                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                RichTextBox myView = Ui.View(myDocument);
                QuickXmlReader myStream = ((Document)myDocument).XmlReadStream;
                // Taken before the resize, so the wait below can see the number grow.
                int iVisible = myStream.VisibleLines;

                KeyEventArgs myPageDown = new KeyEventArgs(Keys.Next);
                Ui.Call(myDocument, "rtXml_KeyDown", myView, myPageDown);
                Assert.True(myPageDown.Handled);
                Ui.Call(myDocument, "rtXml_KeyDown", myView, new KeyEventArgs(Keys.Up));
                Assert.Equal(Ui.Item(iVisible - 1), myView.Lines[0]);
                Assert.Equal("Line " + (iVisible - 1) + " of 1000", Ui.LineInfo(myDocument));

                // The larger height only shows up in VisibleLines once Ui.Until has pumped the
                // resize messages.
                myDocument.Height += 600;
                Ui.Until(() => myStream.VisibleLines > iVisible);

                Ui.Call(myDocument, "rtXml_MouseWheel", myView, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120000));
                Assert.Equal(Ui.Item(1000 - myStream.VisibleLines), myView.Lines[0]);
                Assert.Contains(Ui.Item(999), myView.Lines);
            }
        }

        [Fact]
        public void JumpToGoesBeyondTheFirstScreen()
        {
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(3000, Ui.Item)))
            {
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                // The jump dialog is modal, so the Click below does not return while it is open;
                // this timer runs on the same message loop, finds the dialog, enters 2000 and
                // closes it by setting DialogResult.
                Timer myTimer = new Timer { Interval = 50 };
                myTimer.Tick += (s, e) =>
                {
                    LineJump myDialog = Application.OpenForms.OfType<LineJump>().FirstOrDefault();
                    if (myDialog != null)
                    {
                        // Stopped first so that later ticks do not touch the dialog again.
                        myTimer.Stop();
                        Ui.Get<NumericUpDown>(myDialog, "numLineNumber").Value = 2000;
                        myDialog.DialogResult = DialogResult.OK;
                    }
                };
                myTimer.Start();
                Ui.Click(myDocument, "jumpToToolStripMenuItem");

                Assert.Equal(Ui.Item(2000), Ui.View(myDocument).Lines[0]);
                Assert.Equal("Line 2000 of 3000", Ui.LineInfo(myDocument));
            }
        }

        [Fact]
        public void FileSizeUnitsStartAtTheirOwnBoundary()
        {
            using (MainWindow myMain = Ui.Open())
            {
                // Each size sits exactly on a unit boundary: 1023 is still bytes, while 1024, 2^20
                // and 2^30 are the first values shown as 1 Kb, 1 Mb and 1 Gb.
                foreach (var mySize in new[] { new { Bytes = 1023L, Text = "1023 Bytes" }, new { Bytes = 1024L, Text = "1 Kb" },
                                               new { Bytes = 1L << 20, Text = "1 Mb" }, new { Bytes = 1L << 30, Text = "1 Gb" } })
                {
                    string sFile = Path.GetTempFileName();
                    using (FileStream myFile = File.OpenWrite(sFile))
                    {
                        // SetLength sets the size without writing any content, so even the 1 Gb
                        // case needs no data.
                        myFile.SetLength(mySize.Bytes);
                    }
                    Ui.Call(myMain, "OpenDocument", sFile);
                    Form myDocument = myMain.MdiChildren.Last();
                    ToolStripStatusLabel myInfo = Ui.Get<ToolStripStatusLabel>(myDocument, "lblDocumentInfo");
                    // The label starts as "Document" and is waited on until the size text replaces
                    // it.
                    Ui.Until(() => myInfo.Text != "Document");
                    myDocument.Close();
                    // The file is deleted before the assertion, so a failure leaves no large
                    // temporary file behind.
                    File.Delete(sFile);

                    Assert.Equal(Path.GetFileName(sFile) + " : " + mySize.Text, myInfo.Text);
                }
            }
        }

        [Fact]
        public void RefreshReadsTheChangedFile()
        {
            string sFile = Ui.XmlFile(100, Ui.Item);
            using (MainWindow myMain = Ui.Open(sFile))
            {
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                // Appends items 100 to 149, so the reloaded document should report 150 lines.
                File.AppendAllLines(sFile, Enumerable.Range(100, 50).Select(Ui.Item));
                Ui.Click(myDocument, "refreshDocumentToolStripMenuItem");
                Ui.Loaded(myDocument);
                Assert.Equal("Line 0 of 150", Ui.LineInfo(myDocument));
            }
        }

        [Fact]
        public void WordWrapSwitchesOnAndOff()
        {
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(10, Ui.Item)))
            {
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                Ui.Click(myDocument, "wordWrapToolStripMenuItem");
                Assert.True(Ui.View(myDocument).WordWrap);
                Assert.True(Ui.Get<ToolStripMenuItem>(myDocument, "wordWrapToolStripMenuItem").Checked);
                Ui.Click(myDocument, "wordWrapToolStripMenuItem");
                Assert.False(Ui.View(myDocument).WordWrap);
            }
        }

        [Fact]
        public void CloseEndsTheDocument()
        {
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(10, Ui.Item)))
            {
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                Ui.Click(myDocument, "closeToolStripMenuItem");
                Ui.Until(() => myMain.MdiChildren.Length == 0);
                Assert.True(myDocument.IsDisposed);
            }
        }

        [Fact]
        public void AFileThatCannotBeReadIsReportedInTheStatusBar()
        {
            // The test only needs the file to be absent; the status text must then contain its
            // path.
            string sMissing = Path.Combine(Path.GetTempPath(), "missing.xml");
            using (MainWindow myMain = Ui.Open(sMissing))
            {
                Form myDocument = myMain.MdiChildren[0];
                Ui.Until(() => Ui.Status(myDocument).Contains(sMissing));
            }
        }
    }
}
