/*
 * Tests the MDI main window. It checks that a file passed on the command line opens at its first
 * line, that the active document's menu items are merged into the main menu strip, and that the
 * find box moves to each line holding a phrase and marks it. Documents are reached through the
 * reflection helpers in Ui.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Bralavan.Qxr.Forms;
using Xunit;

namespace Bralavan.Qxr.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void FileOnTheCommandLineOpensWithItsFirstLines()
        {
            string sFile = Ui.XmlFile(500, Ui.Item);
            // The file comes in as a command-line argument rather than through OpenDocument, so
            // the test pumps messages until the child window appears.
            using (MainWindow myMain = new MainWindow(new[] { sFile }))
            {
                myMain.Show();
                Ui.Until(() => myMain.MdiChildren.Length == 1);
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);

                Assert.Equal(Path.GetFileName(sFile), myDocument.Text);
                Assert.Equal(Ui.Item(0), Ui.View(myDocument).Lines[0]);
                Assert.Equal("Line 0 of 500", Ui.LineInfo(myDocument));
            }
        }

        [Fact]
        public void MenusHoldTheItemsOfTheActiveDocument()
        {
            using (MainWindow myMain = Ui.Open(Ui.XmlFile(50, Ui.Item), Ui.XmlFile(60, Ui.Item)))
            {
                MenuStrip myMenu = Ui.Get<MenuStrip>(myMain, "menuStrip");
                // Taken once: these are the drop-downs of the first three top-level menus, which
                // must keep holding the merged items of whichever document is active.
                ToolStripItemCollection[] myDropDowns = myMenu.Items.OfType<ToolStripMenuItem>().Select(i => i.DropDownItems).ToArray();
                foreach (Form myDocument in myMain.MdiChildren.Reverse())
                {
                    myDocument.Activate();
                    // Waiting until the child is active means the items checked below come from
                    // this document's merge.
                    Ui.Until(() => myMain.ActiveMdiChild == myDocument);
                    Assert.Contains(Ui.Get<ToolStripMenuItem>(myDocument, "closeToolStripMenuItem"), myDropDowns[0].Cast<ToolStripItem>());
                    Assert.Contains(Ui.Get<ToolStripMenuItem>(myDocument, "jumpToToolStripMenuItem"), myDropDowns[1].Cast<ToolStripItem>());
                    Assert.Contains(Ui.Get<ToolStripMenuItem>(myDocument, "wordWrapToolStripMenuItem"), myDropDowns[2].Cast<ToolStripItem>());

                    // Ctrl+W typed in the document wraps that document.
                    Message myKey = Message.Create(Ui.View(myDocument).Handle, 0x100, IntPtr.Zero, IntPtr.Zero);
                    // 0x100 is the Win32 WM_KEYDOWN message; Ctrl+W goes through ProcessCmdKey as
                    // if it had been typed.
                    Ui.Call(myDocument, "ProcessCmdKey", myKey, Keys.Control | Keys.W);
                    Assert.True(Ui.View(myDocument).WordWrap);
                }

                foreach (Form myDocument in myMain.MdiChildren)
                {
                    myDocument.Close();
                }
                // Once every child is closed, the main window's own close, refresh and word-wrap
                // items must be back in the same menus.
                Ui.Until(() => myMain.MdiChildren.Length == 0);
                Assert.Contains(Ui.Get<ToolStripMenuItem>(myMain, "closeToolStripMenuItem"), myDropDowns[0].Cast<ToolStripItem>());
                Assert.Contains(Ui.Get<ToolStripMenuItem>(myMain, "refreshDocumentToolStripMenuItem"), myDropDowns[1].Cast<ToolStripItem>());
                Assert.Contains(Ui.Get<ToolStripMenuItem>(myMain, "wordWrapToolStripMenuItem"), myDropDowns[2].Cast<ToolStripItem>());
            }
        }

        [Fact]
        public void EnterInTheFindBoxShowsAndMarksEachLineWithThePhrase()
        {
            string sFile = Ui.XmlFile(400, i => (i == 150 || i == 300) ? "<a>Needle " + i + "</a>" : Ui.Item(i));
            using (MainWindow myMain = Ui.Open(sFile))
            {
                Form myDocument = Ui.Loaded(myMain.MdiChildren[0]);
                ToolStripTextBox myFind = Ui.Get<ToolStripTextBox>(myMain, "txtFind");
                myFind.Text = "needle";
                foreach (int iLine in new[] { 150, 300 })
                {
                    // Each Enter moves on to the next match and puts it at the top of the view:
                    // first 150, then 300.
                    Ui.Call(myMain, "txtFind_KeyDown", myFind, new KeyEventArgs(Keys.Enter));

                    RichTextBox myView = Ui.View(myDocument);
                    Assert.Equal("<a>Needle " + iLine + "</a>", myView.Lines[0]);
                    // Index 3 is the "N" just after "<a>", the first character of the match, which
                    // must be red and bold.
                    myView.Select(3, 1);
                    Assert.Equal(Color.Red.ToArgb(), myView.SelectionColor.ToArgb());
                    Assert.True(myView.SelectionFont.Bold);
                }
            }
        }
    }
}
