/*
 * Tests QuickXmlReader without any window. ReadToEnd subscribes to the stream reader's events,
 * starts the background read and waits until it ends or fails. The tests then check the events,
 * the line count, the rich-text portions, the search and the rich-text conversion.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Bralavan.Qxr.Library.RichText;
using Bralavan.Qxr.Streamer.EventArguments;
using Xunit;

namespace Bralavan.Qxr.Tests
{
    public class ReaderTests
    {
        /// <summary>
        /// Reads a file to its end and returns the events in the order they came.
        /// </summary>
        private static List<string> ReadToEnd(QuickXmlReader Reader)
        {
            List<string> myEvents = new List<string>();
            // The events come on the background thread, so the test blocks on this handle; either
            // EndParsing or ErrorOccured sets it.
            ManualResetEvent myDone = new ManualResetEvent(false);
            Reader.Reader.ReadyForPresentation += (s, e) => myEvents.Add("ready");
            Reader.Reader.EndParsing += (s, e) => { myEvents.Add("end"); myDone.Set(); };
            Reader.Reader.ErrorOccured += (s, e) => { myEvents.Add(e.Error.GetType().Name); myDone.Set(); };
            Reader.Reader.StartReadingDocument();
            Assert.True(myDone.WaitOne(30000));
            // The short sleep gives any event raised after the handle is set time to reach the
            // list, so an extra event would fail the comparison.
            Thread.Sleep(100);
            return myEvents;
        }

        [Fact]
        public void ReadsInTheBackgroundAndPortionsStartAtTheirLine()
        {
            using (QuickXmlReader myReader = new QuickXmlReader(Ui.XmlFile(1000, Ui.Item)))
            {
                // ReadyForPresentation comes exactly once and before EndParsing.
                Assert.Equal(new[] { "ready", "end" }, ReadToEnd(myReader));
                Assert.Equal(1000, myReader.LineCount);

                RichTextBox myBox = new RichTextBox { Rtf = myReader.ReadRtfPortion(500) };
                Assert.Equal(Ui.Item(500), myBox.Lines[0]);
                Assert.Equal(Ui.Item(500 + 2 * myReader.VisibleLines - 1), myBox.Lines[2 * myReader.VisibleLines - 1]);
                myBox.Rtf = myReader.ReadRtfPortion(990);
                Assert.Equal(Ui.Item(999), myBox.Lines[9]);
            }
        }

        [Fact]
        public void AMissingFileRaisesErrorOccuredAndNoEndParsing()
        {
            using (QuickXmlReader myReader = new QuickXmlReader("/nonexistent/file.xml"))
            {
                // Opening the FileStream throws before any line is read, so ReadDocument goes
                // straight to its catch, and neither ready nor end is recorded.
                Assert.Equal(new[] { "DirectoryNotFoundException" }, ReadToEnd(myReader));
            }
        }

        [Fact]
        public void SearchFindsLinesInTurnAndANewPhraseStartsAtTheTop()
        {
            using (QuickXmlReader myReader = new QuickXmlReader(Ui.XmlFile(10, i => (i == 3 || i == 7) ? "<b>Foo</b>" : Ui.Item(i))))
            {
                ReadToEnd(myReader);
                myReader.Search.SearchPhrase = "fOO";
                Assert.Equal(3, myReader.Search.FindNext());
                Assert.Equal(7, myReader.Search.FindNext());
                Assert.Equal(-1, myReader.Search.FindNext());
                myReader.Search.SearchPhrase = "text 5";
                Assert.Equal(5, myReader.Search.FindNext());
                // Going back to "fOO" is also a change of phrase, so the search starts from the
                // top again and finds 3.
                myReader.Search.SearchPhrase = "fOO";
                Assert.Equal(3, myReader.Search.FindNext());
            }
        }

        [Fact]
        public void RtfKeepsSpecialCharactersAndColoursEachPart()
        {
            // The line holds a quote, a backslash, braces, an accented letter and a tab, all of
            // which the conversion must carry through unchanged.
            string sLine = "<ab cd=\"e\\{f}\">\u00e9\ttext</ab>";
            RichTextBox myBox = new RichTextBox { ForeColor = Color.Maroon, Rtf = XmlRtfConverter.Convert(new[] { sLine }) };
            Assert.Equal(sLine, myBox.Lines[0]);

            // '<', the element, the attribute, '=', the value, the text
            int[] iIndexes = { 0, 1, 4, 6, 9, 15 };
            Color[] myColours = { Color.Blue, Color.Maroon, Color.Red, Color.Blue, Color.Blue, Color.Black };
            for (int i = 0; i < iIndexes.Length; i++)
            {
                myBox.Select(iIndexes[i], 1);
                Assert.Equal(myColours[i].ToArgb(), myBox.SelectionColor.ToArgb());
            }
        }
    }
}
