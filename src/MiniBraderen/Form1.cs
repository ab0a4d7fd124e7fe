/*
 * Quick-entry window that saves the typed text, together with the point value, as an entry stamped
 * now, and otherwise hands over to the main Braderen program.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MiniBraderen {
	public partial class Form1 : Form {
		public Form1() {
			InitializeComponent();

			if (this.clsD.pawd == null) {
				//　パスワードがなかったら本体起動してダイアローグ出さす
				MessageBox.Show("パスワードが設定されていません。本体を起動して下さい。");
				System.Diagnostics.Process p = new System.Diagnostics.Process();
				string wkStr = System.IO.Path.Combine(Braderen.util.GetAppPath(), "Braderen.exe");
				p.StartInfo.FileName = wkStr;
				p.Start();
				this.Close();
				return;
			}
			clsL.read(clsD.pawd);
			// label1 is shown when some link's due time has passed while its text is still set.
			int idx = clsL.isMessege();
			if (idx >= 0)
			{
				label1.Visible = true;
				return;
			}
			label1.Visible = false;
		}

		private void button1_Click(object sender, EventArgs e) {
			save();
			this.Close();
		}
		void save() {
			if (this.textBox1.Text.Trim().Length > 0) {
				this.Hide();
				DateTime dt = DateTime.Now;
				// Loads only the current month before adding the entry; end() then writes every
				// month.
				clsD.setMonth(dt.ToString("yyyyMM"), 1);
				clsD.setData(dt.ToString("yyyy/MM/dd HH:mm:ss"), this.textBox1.Text, this.lblPoint.Text);
				clsD.end();
			}
		}

		private void button2_Click(object sender, EventArgs e) {
			save();
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			string wkStr = System.IO.Path.Combine(Braderen.util.GetAppPath(), "Braderen.exe");
			p.StartInfo.FileName = wkStr;
			p.Start();
			this.Close();
		}

		private void lblPoint_MouseDown(object sender, MouseEventArgs e)
		{
			// A label text that is not a number, such as "Point", counts as 0. A left click then
			// gives "01", and a right click on "01" returns to "Point"; values stop at 99.
			int ii = 0;
			try
			{
				ii = int.Parse(this.lblPoint.Text);
			}
			catch
			{
			}
			if (e.Button == MouseButtons.Right)
			{
				ii--;
			}
			else
			{
				ii++;
			}
			if (ii >= 99)
			{
				ii = 99;
			}
			if (ii <= 0)
			{
				this.lblPoint.Text = "Point";
				return;
			}
			this.lblPoint.Text = ii.ToString("00");
		}
	}
}
