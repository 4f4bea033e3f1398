#region Using directives

using System;
#endregion

namespace Bralavan.Qxr.Streamer.EventArguments
{
    /// <summary>
    /// The document could not be read.
    /// </summary>
    public class ErrorOccuredEventArgs : EventArgs
    {
        #region Variables
        private Exception m_Error;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the arguments.
        /// </summary>
        /// <param name="Error">The error that stopped the read.</param>
        public ErrorOccuredEventArgs(Exception Error)
        {
            m_Error = Error;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The error that stopped the read.
        /// </summary>
        public Exception Error
        {
            get
            {
                return m_Error;
            }
        }
        #endregion
    }
}
