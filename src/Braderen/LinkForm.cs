/*
 * Edits the links stored in clsL for one entry key. The upper list shows that entry's links, and
 * selecting one shows either its message text or the linked entry's text from clsD. A month chosen
 * in cmbMonth loads that month's entries into listView1, and btnLink links the selected entry with
 * empty text. btnMessage stores a link whose other end is a typed date-time string with non-empty
 * text, and that text is how such a link is told apart when shown. setCB must be called to fill
 * the month combo; until then no entries can be listed.
 */
using System;
using System.Windows.Forms;

namespace Braderen
{
    /// <summary>
    /// Edits the links of the open entry: links to entries of a chosen month, and future
    /// messages that MainForm_Shown turns into an entry once their time has passed.
    /// </summary>
    public class LinkForm : Form
    {
        private clsData clsD;
        private clsLink clsL;
        private string key;
        private Label label1;
        private ListBox listLink;
        private TextBox textView;
        private Button btnDelete;
        private ComboBox cmbMonth;
        private ListView listView1;
        private Button btnLink;
        private Label label2;
        private TextBox textWhen;
        private TextBox textMessage;
        private Button btnMessage;
        private Button btnClose;
        private System.ComponentModel.IContainer components = null;

        public LinkForm(clsData d, string k, clsLink l)
        {
            InitializeComponent();
            this.clsD = d;
            this.key = k;
            this.clsL = l;
            this.label1.Text = "リンク元：" + k;
            // The default is one day ahead, in the same format btnMessage_Click accepts, so it
            // passes validation unchanged.
            this.textWhen.Text = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss");
            clsTool.initList(this.listView1, 100, 60, 300);
            this.showLinks();
        }

        /// <summary>
        /// Takes the month list ("yyyy/MM", newest first) of the main window.
        /// </summary>
        public void setCB(ComboBox cb)
        {
            foreach (object o in cb.Items)
            {
                this.cmbMonth.Items.Add(o);
            }
        }

        private void showLinks()
        {
            this.listLink.Items.Clear();
            // The text box is cleared because the rebuilt list has no selection.
            this.listLink.Items.AddRange(this.clsL.getStr(this.key));
            this.textView.Text = "";
        }

        private void listLink_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listLink.SelectedItem == null)
                return;
            string other = this.listLink.SelectedItem.ToString();
            // A link with text is a future message; the text is shown instead of an entry.
            string msg = this.clsL.getData(this.key, other);
            // An empty text marks a link to an entry, as added by btnLink_Click.
            if (msg.Length > 0)
                this.textView.Text = "未来メッセージ\r\n" + msg;
            else
                this.textView.Text = this.clsD.getData_for_link(other);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.listLink.SelectedItem == null)
                return;
            this.clsL.delete(this.key, this.listLink.SelectedItem.ToString());
            this.showLinks();
        }

        private void cmbMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "yyyy/MM" becomes "yyyyMM"; setMonth is called before getList, and getList is given
            // that month's day "01".
            string ym = this.cmbMonth.Text.Replace("/", "");
            this.clsD.setMonth(ym, 1);
            clsTool.setList2(this.listView1, this.clsD.getList(ym + "01", "", "", ""), null, "", "", false);
        }

        private void btnLink_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            // The first column's text is used as the entry key; linking an entry to itself is
            // skipped.
            string other = this.listView1.SelectedItems[0].Text;
            if (other != this.key)
            {
                this.clsL.AddData(this.key, other, "");
                this.showLinks();
            }
        }

        private void btnMessage_Click(object sender, EventArgs e)
        {
            DateTime dt;
            if (!DateTime.TryParseExact(this.textWhen.Text, "yyyy/MM/dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dt))
            {
                MessageBox.Show("日時は yyyy/MM/dd HH:mm:ss の形式で入力して下さい");
                return;
            }
            // A message of only whitespace is refused, but the text is stored untrimmed.
            if (this.textMessage.Text.Trim().Length == 0)
            {
                MessageBox.Show("メッセージを入力して下さい");
                return;
            }
            // The date-time string itself becomes the other end of the link, with the message as
            // its text.
            this.clsL.AddData(this.key, this.textWhen.Text, this.textMessage.Text);
            this.textMessage.Text = "";
            this.showLinks();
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
            this.listLink = new System.Windows.Forms.ListBox();
            this.textView = new System.Windows.Forms.TextBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.cmbMonth = new System.Windows.Forms.ComboBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.btnLink = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textWhen = new System.Windows.Forms.TextBox();
            this.textMessage = new System.Windows.Forms.TextBox();
            this.btnMessage = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 12);
            this.label1.Text = "リンク元：";
            // 
            // listLink
            // 
            this.listLink.ItemHeight = 12;
            this.listLink.Location = new System.Drawing.Point(12, 30);
            this.listLink.Name = "listLink";
            this.listLink.Size = new System.Drawing.Size(160, 148);
            this.listLink.TabIndex = 0;
            this.listLink.SelectedIndexChanged += new System.EventHandler(this.listLink_SelectedIndexChanged);
            // 
            // textView
            // 
            this.textView.Location = new System.Drawing.Point(178, 30);
            this.textView.Multiline = true;
            this.textView.Name = "textView";
            this.textView.ReadOnly = true;
            this.textView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textView.Size = new System.Drawing.Size(400, 148);
            this.textView.TabIndex = 1;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(12, 184);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(100, 23);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "リンク削除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // cmbMonth
            // 
            this.cmbMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMonth.Location = new System.Drawing.Point(12, 220);
            this.cmbMonth.Name = "cmbMonth";
            this.cmbMonth.Size = new System.Drawing.Size(100, 20);
            this.cmbMonth.TabIndex = 3;
            this.cmbMonth.SelectedIndexChanged += new System.EventHandler(this.cmbMonth_SelectedIndexChanged);
            // 
            // listView1
            // 
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 246);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(566, 160);
            this.listView1.TabIndex = 4;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // btnLink
            // 
            this.btnLink.Location = new System.Drawing.Point(118, 218);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(100, 23);
            this.btnLink.TabIndex = 5;
            this.btnLink.Text = "リンクする";
            this.btnLink.UseVisualStyleBackColor = true;
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 421);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 12);
            this.label2.Text = "未来メッセージ";
            // 
            // textWhen
            // 
            this.textWhen.Location = new System.Drawing.Point(118, 418);
            this.textWhen.Name = "textWhen";
            this.textWhen.Size = new System.Drawing.Size(140, 19);
            this.textWhen.TabIndex = 6;
            // 
            // textMessage
            // 
            this.textMessage.Location = new System.Drawing.Point(12, 443);
            this.textMessage.Multiline = true;
            this.textMessage.Name = "textMessage";
            this.textMessage.Size = new System.Drawing.Size(566, 80);
            this.textMessage.TabIndex = 7;
            // 
            // btnMessage
            // 
            this.btnMessage.Location = new System.Drawing.Point(264, 416);
            this.btnMessage.Name = "btnMessage";
            this.btnMessage.Size = new System.Drawing.Size(100, 23);
            this.btnMessage.TabIndex = 8;
            this.btnMessage.Text = "メッセージ登録";
            this.btnMessage.UseVisualStyleBackColor = true;
            this.btnMessage.Click += new System.EventHandler(this.btnMessage_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(503, 529);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // LinkForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(590, 564);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listLink);
            this.Controls.Add(this.textView);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.cmbMonth);
            this.Controls.Add(this.btnLink);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textWhen);
            this.Controls.Add(this.btnMessage);
            this.Controls.Add(this.textMessage);
            this.Controls.Add(this.btnClose);
            this.Name = "LinkForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "リンク";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
