#region Using directives

using System;
using System.Linq;

using Bralavan.Qxr.Library.RichText;
using Bralavan.Qxr.Streamer;
#endregion

namespace Bralavan.Qxr
{
    /// <summary>
    /// Reader of a large XML file: the file is indexed by line in the background and only the
    /// portion on screen is read and rendered as rich text.
    /// </summary>
    public class QuickXmlReader : IDisposable
    {
        #region Variables
        private QuickStreamReader          m_Reader;
        private Search                     m_Search;
        private int                        m_iVisibleLines            = 30;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the reader; the file is opened by Reader.StartReadingDocument.
        /// </summary>
        /// <param name="Filename">The XML file.</param>
        public QuickXmlReader(string Filename)
        {
            m_Reader = new QuickStreamReader(Filename, this);
            m_Search = new Search(m_Reader);
        }

        /// <summary>
        /// Stops the background read and releases the file.
        /// </summary>
        public void Dispose()
        {
            m_Reader.Stop();
        }
        #endregion

        #region Functions
        /// <summary>
        /// The stream reader that indexes the file.
        /// </summary>
        public QuickStreamReader Reader
        {
            get
            {
                return m_Reader;
            }
        }

        /// <summary>
        /// The search in the document.
        /// </summary>
        public Search Search
        {
            get
            {
                return m_Search;
            }
        }

        /// <summary>
        /// The lines found so far; it grows while the file is read.
        /// </summary>
        public int LineCount
        {
            get
            {
                return m_Reader.LineCount;
            }
        }

        /// <summary>
        /// The lines of one screen.
        /// </summary>
        public int VisibleLines
        {
            get
            {
                return m_iVisibleLines;
            }
            set
            {
                m_iVisibleLines = value;
            }
        }

        /// <summary>
        /// The rich text of the lines from a line on: twice the visible lines, so a taller view
        /// than measured is still filled.
        /// </summary>
        /// <param name="Line">The first line.</param>
        /// <returns>The RTF of the portion.</returns>
        public string ReadRtfPortion(int Line)
        {
            return XmlRtfConverter.Convert(m_Reader.ReadLines(Line).Take(2 * m_iVisibleLines));
        }
        #endregion
    }
}
