/*
 * Runs a small modal dialog in one of three modes: setting the first password, checking the stored
 * password and optionally replacing it, or entering a new time for an entry. setPassword or setChg
 * picks the mode before the dialog is shown; with neither, password is null and OK behaves as
 * first-time setting. The caller reads status (99 when closed without OK, 0 for a wrong password,
 * 1 for success) and clsF_NEW_password, which holds the new time string in time mode.
 */
using System;
using System.Windows.Forms;

namespace Braderen
{
    /// <summary>
    /// Asks for the password at start (setPassword) or for a new time of an entry (setChg).
    /// status is 99 unless OK is pressed; a wrong password leaves 0.
    /// </summary>
    public class InputForm : Form
    {
        /// <summary>
        /// Stays 99 on Cancel, Esc or closing the window.
        /// </summary>
        public int status = 99;
        public string clsF_NEW_password = null;
        private string password = null;
        private bool isChg = false;
        private Label label1;
        private TextBox textBox1;
        private Label label2;
        private TextBox textBox2;
        private Label label3;
        private TextBox textBox3;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        public InputForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// current is null while no data exists: the password is then set here. Otherwise the
        /// stored password must be given, and a new one may be set.
        /// </summary>
        public void setPassword(string current)
        {
            this.password = current;
            if (current == null)
            {
                this.Text = "パスワードの設定";
                this.label1.Visible = false;
                this.textBox1.Visible = false;
            }
        }

        /// <summary>
        /// key is the entry's "yyyy/MM/dd HH:mm:ss"; its time is offered for change.
        /// </summary>
        public void setChg(string key)
        {
            this.isChg = true;
            this.Text = "時間変更";
            this.label1.Text = "時間 (HH:mm:ss)";
            this.textBox1.PasswordChar = '\0';
            // Skips the 11 characters "yyyy/MM/dd " and leaves "HH:mm:ss"; PasswordChar '\0' above
            // shows that text in the clear.
            this.textBox1.Text = key.Substring(11);
            this.label2.Visible = false;
            this.textBox2.Visible = false;
            this.label3.Visible = false;
            this.textBox3.Visible = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.isChg)
            {
                DateTime dt;
                // Only the format is checked; the typed text, not dt, is returned.
                if (!DateTime.TryParseExact(this.textBox1.Text, "HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dt))
                {
                    MessageBox.Show("時間は HH:mm:ss の形式で入力して下さい");
                    return;
                }
                this.clsF_NEW_password = this.textBox1.Text;
                this.status = 1;
                this.Close();
                return;
            }
            // A wrong password closes at once with status 0, with no retry.
            if (this.password != null && this.textBox1.Text != this.password)
            {
                MessageBox.Show("パスワードが違います");
                this.status = 0;
                this.Close();
                return;
            }
            // When no password exists yet, an empty one is refused and the dialog stays open.
            if (this.password == null && this.textBox2.Text.Length == 0)
            {
                MessageBox.Show("パスワードを入力して下さい");
                return;
            }
            // On a mismatch the dialog stays open so the user can type again.
            if (this.textBox2.Text != this.textBox3.Text)
            {
                MessageBox.Show("新しいパスワードが一致しません");
                return;
            }
            // An empty new password keeps the current one; for example, stored "abc" with both new
            // boxes empty returns "abc".
            this.clsF_NEW_password = this.textBox2.Text.Length > 0 ? this.textBox2.Text : this.password;
            this.status = 1;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 12);
            this.label1.Text = "パスワード";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(168, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.PasswordChar = '*';
            this.textBox1.Size = new System.Drawing.Size(150, 19);
            this.textBox1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 12);
            this.label2.Text = "新しいパスワード";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(168, 40);
            this.textBox2.Name = "textBox2";
            this.textBox2.PasswordChar = '*';
            this.textBox2.Size = new System.Drawing.Size(150, 19);
            this.textBox2.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 12);
            this.label3.Text = "新しいパスワード（確認）";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(168, 68);
            this.textBox3.Name = "textBox3";
            this.textBox3.PasswordChar = '*';
            this.textBox3.Size = new System.Drawing.Size(150, 19);
            this.textBox3.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(162, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(243, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // InputForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 135);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "パスワード";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
