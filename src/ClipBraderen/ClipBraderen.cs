/*
 * On start the form needs a password from clsD. If there is none, it shows a message, starts
 * Braderen.exe from the application folder and closes. Otherwise it reads clsL with that password.
 * If the clipboard holds text, it shows the text, hands it to clsD under the current month and a
 * timestamp, and calls end. If not, it shows a red-on-yellow failure banner. The form later closes
 * itself when it deactivates or loses focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace Braderen
{
    public partial class ClipBraderen : Form
    {
        /// <summary>
        /// Stays false until Shown fires, so Form1_Leave ignores Deactivate or Leave events raised
        /// before that point.
        /// </summary>
        bool isEND;
        clsData clsD = new clsData();
        clsLink clsL = new clsLink();

        public ClipBraderen()
        {
            InitializeComponent();

            if (clsD.pawd == null)
            {
                MessageBox.Show("パスワードが設定されていません。本体を起動して下さい。");
                Process p = new Process();
                string strPath = Path.Combine(util.GetAppPath(), "Braderen.exe");
                p.StartInfo.FileName = strPath;
                p.Start();

                Close();
                return;
            }

            clsL.read(clsD.pawd);

            int i = clsL.isMessege();

            //start
            if (Clipboard.ContainsText())
            {
                label1.Text = Clipboard.GetText();

                DateTime dt = DateTime.Now;
                clsD.setMonth(dt.ToString("yyyyMM"), 1);

                // The timestamp format is exactly 19 characters, for example "yyyy/MM/dd HH:mm:ss"
                // with real digits.
                clsD.setData(dt.ToString("yyyy/MM/dd HH:mm:ss"), label1.Text);

                // Called only after both setMonth and setData.
                clsD.end();

                label1.BackColor = Color.White;
                this.BackColor = Color.White;
            }
            else
            {
                this.BackColor = Color.Yellow;
                label1.BackColor = Color.Yellow;
                label1.Text = "失敗しました";
                label1.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Wired to both Deactivate and Leave, so clicking elsewhere dismisses the form once it has
        /// been shown.
        /// </summary>
        private void Form1_Leave(object sender, EventArgs e)
        {
            if (isEND)
            {
                this.Close();
            }
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            isEND = true;
        }
    }
}
