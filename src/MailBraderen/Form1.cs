/*
 * Program.Main creates Form1 without showing it and calls save. save loads settings and data,
 * checks that the POP3 server, user and password are all set, runs one mail fetch, and then saves
 * the data. The process exits when save returns.
 */
using System;
using System.Windows.Forms;

namespace MailBraderen {
    public class Form1 : Form {
        private System.ComponentModel.IContainer components = null;

        public Form1() {
        }

        /// <summary>
        /// Continues only when data.pawd is not null. Each missing POP3 setting shows the same
        /// message box and returns before any connection is made.
        /// </summary>
        public void save() {
            Braderen.clsIni ini = new Braderen.clsIni();
            Braderen.clsData data = new Braderen.clsData(ini);
            if(data.pawd != null) {
                if(ini.pop3Server == null || ini.pop3Server.Length == 0) {
                    System.Windows.Forms.MessageBox.Show("メールの設定されていません");
                    return;
                }
                if(ini.pop3User == null || ini.pop3User.Length == 0) {
                    System.Windows.Forms.MessageBox.Show("メールの設定されていません");
                    return;
                }
                if(ini.pop3Pass == null || ini.pop3Pass.Length == 0) {
                    System.Windows.Forms.MessageBox.Show("メールの設定されていません");
                    return;
                }
                Braderen.pop3 ff = new Braderen.pop3();
                ff.Main2(ini,data);
                // Runs after Main2 even when the fetch failed, because Main2 swallows all errors.
                data.end();
            }
            else {
                System.Windows.Forms.MessageBox.Show("パスワードが設定されていません");
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }
    }

    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Application.Run is never called, so no window appears and Main ends after save.
            Form1 f1 = new Form1();
            f1.save();
        }
    }
}
