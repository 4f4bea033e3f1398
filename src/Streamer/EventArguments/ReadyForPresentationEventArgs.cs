#region Using directives

using System;
#endregion

namespace Bralavan.Qxr.Streamer.EventArguments
{
    /// <summary>
    /// The first portion of the document is ready to be shown.
    /// </summary>
    public class ReadyForPresentationEventArgs : EventArgs
    {
        #region Variables
        private string m_sRtfFragment;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the arguments.
        /// </summary>
        /// <param name="RtfFragment">The rich text of the first portion.</param>
        public ReadyForPresentationEventArgs(string RtfFragment)
        {
            m_sRtfFragment = RtfFragment;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The rich text of the first portion.
        /// </summary>
        public string RtfFragment
        {
            get
            {
                return m_sRtfFragment;
            }
        }
        #endregion
    }
}
