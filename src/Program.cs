#region Using directives

using System;
using System.Windows.Forms;

using Bralavan.Qxr.Forms;
#endregion

namespace Bralavan.Qxr
{
    /// <summary>
    /// The start of the program.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the main window, which opens every file named on the command line.
        /// </summary>
        /// <param name="args">The files to open.</param>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainWindow(args));
        }
    }
}
