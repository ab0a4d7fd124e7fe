/*
 * Starts the Windows Forms app: enables visual styles, builds the main form and enters the message
 * loop only if that form is not already disposed.
 */
using System;
using System.Windows.Forms;

namespace Braderen
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            Form f = new ClipBraderen();
            if (!f.IsDisposed) Application.Run(f);
        }
    }
}
