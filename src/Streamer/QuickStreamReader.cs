#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using Bralavan.Qxr.Streamer.EventArguments;
#endregion

namespace Bralavan.Qxr.Streamer
{
    /// <summary>
    /// Reads a file on a background thread and records the byte offset where each line starts,
    /// so any line can be read again without holding the file as text.
    /// </summary>
    public class QuickStreamReader
    {
        #region Delegates and events
        public delegate void ErrorOccuredEventHandler(object sender, ErrorOccuredEventArgs e);
        public delegate void EndParsingEventHandler(object sender, EventArgs e);
        public delegate void ReadyForPresentationEventHandler(object sender, ReadyForPresentationEventArgs e);

        /// <summary>
        /// The file could not be read; no EndParsing follows.
        /// </summary>
        public event ErrorOccuredEventHandler ErrorOccured;

        /// <summary>
        /// The whole file is read.
        /// </summary>
        public event EndParsingEventHandler EndParsing;

        /// <summary>
        /// The first screen of lines is known.
        /// </summary>
        public event ReadyForPresentationEventHandler ReadyForPresentation;
        #endregion

        #region Variables
        private string                     m_sFilename;
        private QuickXmlReader             m_Owner;
        private List<long>                 m_LineOffsets              = new List<long>();
        private TimeSpan                   m_LoadDuration             = TimeSpan.Zero;
        private volatile bool              m_bStopped                 = false;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the reader; the file is only opened by StartReadingDocument.
        /// </summary>
        /// <param name="Filename">The file to read.</param>
        /// <param name="Owner">The XML reader that renders the portions.</param>
        internal QuickStreamReader(string Filename, QuickXmlReader Owner)
        {
            m_sFilename = Filename;
            m_Owner = Owner;
        }
        #endregion

        #region Functions
        /// <summary>
        /// How long the read took.
        /// </summary>
        public TimeSpan LoadDuration
        {
            get
            {
                return m_LoadDuration;
            }
        }

        /// <summary>
        /// The lines found so far.
        /// </summary>
        internal int LineCount
        {
            get
            {
                lock (m_LineOffsets)
                {
                    return m_LineOffsets.Count;
                }
            }
        }

        /// <summary>
        /// Starts reading the document on a background thread and returns at once.
        /// </summary>
        public void StartReadingDocument()
        {
            Thread myThread = new Thread(new ThreadStart(ReadDocument));
            myThread.IsBackground = true;
            myThread.Start();
        }

        /// <summary>
        /// Stops the background read; no event is raised after it.
        /// </summary>
        internal void Stop()
        {
            m_bStopped = true;
        }

        /// <summary>
        /// Reads the lines of the file from a line on, one at a time.
        /// </summary>
        /// <param name="FirstLine">The first line to read.</param>
        /// <returns>The lines up to the end of the file.</returns>
        internal IEnumerable<string> ReadLines(int FirstLine)
        {
            long lOffset = -1;
            lock (m_LineOffsets)
            {
                if (FirstLine >= 0 && FirstLine < m_LineOffsets.Count)
                {
                    lOffset = m_LineOffsets[FirstLine];
                }
            }
            return (lOffset < 0) ? new string[0] : ReadLinesFrom(lOffset);
        }

        /// <summary>
        /// Reads the lines of the file from a byte offset on.
        /// </summary>
        /// <param name="Offset">Where the first line starts.</param>
        /// <returns>The lines up to the end of the file.</returns>
        private IEnumerable<string> ReadLinesFrom(long Offset)
        {
            using (FileStream myFile = new FileStream(m_sFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                myFile.Seek(Offset, SeekOrigin.Begin);
                using (StreamReader myReader = new StreamReader(myFile, Encoding.UTF8))
                {
                    string sLine;
                    while ((sLine = myReader.ReadLine()) != null)
                    {
                        yield return sLine;
                    }
                }
            }
        }

        /// <summary>
        /// The background read: records the line offsets and raises the events.
        /// </summary>
        private void ReadDocument()
        {
            DateTime dStarted = DateTime.Now;
            try
            {
                bool bPresented = false;
                using (FileStream myFile = new FileStream(m_sFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    byte[] bBuffer = new byte[65536];
                    long lBufferOffset = 0;
                    bool bLineStarts = true;
                    int iRead;

                    while (!m_bStopped && (iRead = myFile.Read(bBuffer, 0, bBuffer.Length)) > 0)
                    {
                        int iPosition = 0;
                        while (iPosition < iRead)
                        {
                            if (bLineStarts)
                            {
                                lock (m_LineOffsets)
                                {
                                    m_LineOffsets.Add(lBufferOffset + iPosition);
                                }
                            }
                            int iLineEnd = Array.IndexOf(bBuffer, (byte)'\n', iPosition, iRead - iPosition);
                            bLineStarts = (iLineEnd >= 0);
                            iPosition = bLineStarts ? iLineEnd + 1 : iRead;
                        }
                        lBufferOffset += iRead;

                        if (!bPresented && LineCount >= m_Owner.VisibleLines)
                        {
                            Present();
                            bPresented = true;
                        }
                    }
                }

                if (!bPresented)
                {
                    Present();
                }
                m_LoadDuration = DateTime.Now - dStarted;
                if (!m_bStopped && EndParsing != null)
                {
                    EndParsing(this, EventArgs.Empty);
                }
            }
            catch (Exception myEx)
            {
                // After Stop the window may be gone, so what fails then is not reported.
                if (!m_bStopped && ErrorOccured != null)
                {
                    ErrorOccured(this, new ErrorOccuredEventArgs(myEx));
                }
            }
        }

        /// <summary>
        /// Raises ReadyForPresentation with the first portion.
        /// </summary>
        private void Present()
        {
            if (!m_bStopped && ReadyForPresentation != null)
            {
                ReadyForPresentation(this, new ReadyForPresentationEventArgs(m_Owner.ReadRtfPortion(0)));
            }
        }
        #endregion
    }
}
