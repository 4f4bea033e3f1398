/*
 * Drives the program's windows by reflection from the test thread. Get and Call reach private
 * fields and methods by name, and Until pumps messages until a condition holds or 30 seconds pass.
 * XmlFile and Item write files whose line i is known text, and Open shows a main window with those
 * files opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Bralavan.Qxr.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bralavan.Qxr.Tests
{
    /// <summary>
    /// Drives the program's windows from the test's thread, as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Pumps the window messages until the condition holds.
        /// </summary>
        public static void Until(Func<bool> Condition)
        {
            DateTime dEnd = DateTime.Now.AddSeconds(30);
            while (!Condition())
            {
                // Fails the test once 30 seconds have passed without the condition holding.
                Assert.True(DateTime.Now < dEnd, "timed out");
                // DoEvents lets handlers queued on the window's thread run between checks.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Get<T>(object Owner, string Name)
        {
            // GetField returns null for an unknown name, so a misspelled name fails with a
            // NullReferenceException.
            return (T)Owner.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Owner);
        }

        public static object Call(object Owner, string Name, params object[] Args)
        {
            // The method is looked up by name alone; overloaded names would make GetMethod throw
            // AmbiguousMatchException.
            return Owner.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Owner, Args);
        }

        /// <summary>
        /// Writes an XML file whose line i is Line(i).
        /// </summary>
        public static string XmlFile(int Lines, Func<int, string> Line)
        {
            // A fresh GUID name keeps each test's file apart.
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllLines(sFile, Enumerable.Range(0, Lines).Select(Line));
            return sFile;
        }

        public static string Item(int Line)
        {
            // Item(7) gives "<item n=\"7\">text 7</item>", so the text of any line can be checked
            // from its number.
            return "<item n=\"" + Line + "\">text " + Line + "</item>";
        }

        /// <summary>
        /// Shows the main window and opens each file the way File > Open does.
        /// </summary>
        public static MainWindow Open(params string[] Files)
        {
            // An empty argument list opens no file on start, so the files below come only from
            // OpenDocument.
            MainWindow myMain = new MainWindow(new string[0]);
            myMain.Show();
            foreach (string sFile in Files)
            {
                Call(myMain, "OpenDocument", sFile);
            }
            return myMain;
        }

        public static Form Loaded(Form Document)
        {
            Until(() => Status(Document).StartsWith("Loading complete"));
            return Document;
        }

        public static string Status(Form Document)
        {
            return Get<ToolStripStatusLabel>(Document, "lblStatus").Text;
        }

        public static string LineInfo(Form Document)
        {
            return Get<ToolStripStatusLabel>(Document, "lblLineInfo").Text;
        }

        public static RichTextBox View(Form Document)
        {
            return Get<RichTextBox>(Document, "rtXml");
        }

        public static void Click(Form Owner, string Item)
        {
            Get<ToolStripMenuItem>(Owner, Item).PerformClick();
        }
    }
}
