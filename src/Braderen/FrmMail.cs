/*
 * Copies the POP3 server, user, password and subject from clsIni into the boxes and, on Receive,
 * writes them back before checking them, so edits stay in clsIni even when receiving is refused or
 * fails. Receiving runs through Pop3Client with clsIni and clsData. A socket error and any other
 * exception each get their own result text, shown in the label and in a message box.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Braderen
{
    /// <summary>
    /// Edits the POP3 settings kept in clsIni and receives the diary mails through Pop3Client.
    /// </summary>
    public class FrmMail : Form
    {
        private clsIni clsI;
        private clsData clsD;
        private Label label1;
        private TextBox textServer;
        private Label label2;
        private TextBox textUser;
        private Label label3;
        private TextBox textPass;
        private Label label4;
        private TextBox textTitle;
        private Button btnReceive;
        private Button btnClose;
        private Label lblResult;
        private System.ComponentModel.IContainer components = null;

        public FrmMail(ArrayList ary, clsIni ci, clsData cd)
        {
            InitializeComponent();
            this.clsI = ci;
            this.clsD = cd;
            this.textServer.Text = this.clsI.pop3Server;
            this.textUser.Text = this.clsI.pop3User;
            this.textPass.Text = this.clsI.pop3Pass;
            this.textTitle.Text = this.clsI.pop3Title;
        }

        private void btnReceive_Click(object sender, EventArgs e)
        {
            // Written back before validation, so incomplete values are kept too.
            this.clsI.pop3Server = this.textServer.Text;
            this.clsI.pop3User = this.textUser.Text;
            this.clsI.pop3Pass = this.textPass.Text;
            this.clsI.pop3Title = this.textTitle.Text;
            // The subject may be empty; server, user and password may not.
            if (this.clsI.pop3Server.Length == 0 || this.clsI.pop3User.Length == 0 || this.clsI.pop3Pass.Length == 0)
            {
                MessageBox.Show("メールの設定を入力して下さい");
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                new Pop3Client().Main2(this.clsI, this.clsD);
                this.lblResult.Text = "受信しました";
            }
            catch (System.Net.Sockets.SocketException)
            {
                this.lblResult.Text = "サーバーに接続できません";
            }
            catch (Exception)
            {
                this.lblResult.Text = "受信に失敗しました";
            }
            // Reached on success and failure alike because both exceptions are caught above.
            this.Cursor = Cursors.Default;
            MessageBox.Show(this.lblResult.Text);
        }

        private void btnClose_Click(object sender, EventArgs e)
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
            this.textServer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textUser = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textPass = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textTitle = new System.Windows.Forms.TextBox();
            this.btnReceive = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 12);
            this.label1.Text = "POP3サーバー";
            // 
            // textServer
            // 
            this.textServer.Location = new System.Drawing.Point(118, 12);
            this.textServer.Name = "textServer";
            this.textServer.Size = new System.Drawing.Size(200, 19);
            this.textServer.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 12);
            this.label2.Text = "ユーザー";
            // 
            // textUser
            // 
            this.textUser.Location = new System.Drawing.Point(118, 37);
            this.textUser.Name = "textUser";
            this.textUser.Size = new System.Drawing.Size(200, 19);
            this.textUser.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 12);
            this.label3.Text = "パスワード";
            // 
            // textPass
            // 
            this.textPass.Location = new System.Drawing.Point(118, 62);
            this.textPass.Name = "textPass";
            this.textPass.PasswordChar = '*';
            this.textPass.Size = new System.Drawing.Size(200, 19);
            this.textPass.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 12);
            this.label4.Text = "件名";
            // 
            // textTitle
            // 
            this.textTitle.Location = new System.Drawing.Point(118, 87);
            this.textTitle.Name = "textTitle";
            this.textTitle.Size = new System.Drawing.Size(200, 19);
            this.textTitle.TabIndex = 3;
            // 
            // btnReceive
            // 
            this.btnReceive.Location = new System.Drawing.Point(162, 118);
            this.btnReceive.Name = "btnReceive";
            this.btnReceive.Size = new System.Drawing.Size(75, 23);
            this.btnReceive.TabIndex = 4;
            this.btnReceive.Text = "受信";
            this.btnReceive.UseVisualStyleBackColor = true;
            this.btnReceive.Click += new System.EventHandler(this.btnReceive_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(243, 118);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(12, 150);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(306, 12);
            // 
            // FrmMail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(330, 172);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textServer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textUser);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textPass);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textTitle);
            this.Controls.Add(this.btnReceive);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblResult);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "メール";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
