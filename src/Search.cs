#region Using directives

using System;

using Bralavan.Qxr.Streamer;
#endregion

namespace Bralavan.Qxr
{
    /// <summary>
    /// Finds the lines of the document that hold a phrase, one after the other.
    /// </summary>
    public class Search
    {
        #region Variables
        private QuickStreamReader          m_Reader;
        private string                     m_sSearchPhrase;
        private int                        m_iLastFoundLine           = -1;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the search.
        /// </summary>
        /// <param name="Reader">The reader whose line index is searched.</param>
        internal Search(QuickStreamReader Reader)
        {
            m_Reader = Reader;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The phrase to find; a new phrase starts again from the first line.
        /// </summary>
        public string SearchPhrase
        {
            get
            {
                return m_sSearchPhrase;
            }
            set
            {
                if (value != m_sSearchPhrase)
                {
                    m_sSearchPhrase = value;
                    m_iLastFoundLine = -1;
                }
            }
        }

        /// <summary>
        /// Finds the next line after the last one found that holds the phrase, not case-sensitive.
        /// </summary>
        /// <returns>The line number, or -1 when there is none.</returns>
        public int FindNext()
        {
            int iLine = m_iLastFoundLine + 1;
            foreach (string sLine in m_Reader.ReadLines(iLine))
            {
                if (sLine.IndexOf(m_sSearchPhrase, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    m_iLastFoundLine = iLine;
                    return iLine;
                }
                iLine++;
            }
            return -1;
        }
        #endregion
    }
}
