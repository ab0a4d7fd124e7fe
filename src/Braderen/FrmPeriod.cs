/*
 * Edits the periods held by clsPeriod through a list and four boxes. The list's first column holds
 * each period's index in clsPeriod, which selecting and deleting parse back. After every add or
 * delete, setClsPList refills the list so those indices match again. Adding needs both dates in
 * yyyy/MM/dd form and a non-blank name.
 */
using System;
using System.Windows.Forms;

namespace Braderen
{
    /// <summary>
    /// Lists the periods, adds one from two dates, a name and a message, and deletes one.
    /// </summary>
    public class FrmPeriod : Form
    {
        private clsPeriod clsP;
        private ListView listView1;
        private Label label1;
        private TextBox textFrom;
        private Label label2;
        private TextBox textTo;
        private Label label3;
        private TextBox textName;
        private Label label4;
        private TextBox textMessage;
        private Button btnAdd;
        private Button btnDelete;
        private Button btnClose;
        private System.ComponentModel.IContainer components = null;

        public FrmPeriod(clsPeriod p)
        {
            InitializeComponent();
            this.clsP = p;
            // The list is prepared with column widths 80, 80 and 200 before clsP fills it.
            clsTool.initList2(this.listView1, 80, 80, 200);
            this.clsP.setClsPList(this.listView1);
            // Today's date in the same format btnAdd_Click demands, so the defaults pass its
            // check.
            this.textFrom.Text = DateTime.Now.ToString("yyyy/MM/dd");
            this.textTo.Text = this.textFrom.Text;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            // Column idx holds the period's index in clsP.
            string[] s = this.clsP.getStr(int.Parse(this.listView1.SelectedItems[0].Text));
            this.textFrom.Text = s[0];
            this.textTo.Text = s[1];
            this.textName.Text = s[2];
            // The message is looked up by the start and end dates, not by index.
            this.textMessage.Text = this.clsP.getMessage(s[0], s[1]);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            DateTime dt;
            // dt only receives the parse result. The null provider means the current culture,
            // whose date separator is matched for each "/". MM and dd need two digits, so a
            // one-digit month is refused.
            if (!DateTime.TryParseExact(this.textFrom.Text, "yyyy/MM/dd", null, System.Globalization.DateTimeStyles.None, out dt)
                || !DateTime.TryParseExact(this.textTo.Text, "yyyy/MM/dd", null, System.Globalization.DateTimeStyles.None, out dt))
            {
                MessageBox.Show("日付は yyyy/MM/dd の形式で入力して下さい");
                return;
            }
            if (this.textName.Text.Trim().Length == 0)
            {
                MessageBox.Show("期間名を入力して下さい");
                return;
            }
            // The raw texts are stored, not the parsed dates.
            this.clsP.AddData(this.textFrom.Text, this.textTo.Text, this.textName.Text, this.textMessage.Text);
            this.clsP.setClsPList(this.listView1);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            if (MessageBox.Show("期間を削除しますか？", "期間の削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // clsP.delete takes the index shown in the row's first column.
            this.clsP.delete(int.Parse(this.listView1.SelectedItems[0].Text));
            this.clsP.setClsPList(this.listView1);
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
            this.listView1 = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.textFrom = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textTo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textMessage = new System.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 12);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(400, 180);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 205);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 12);
            this.label1.Text = "開始";
            // 
            // textFrom
            // 
            this.textFrom.Location = new System.Drawing.Point(78, 202);
            this.textFrom.Name = "textFrom";
            this.textFrom.Size = new System.Drawing.Size(100, 19);
            this.textFrom.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(196, 205);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 12);
            this.label2.Text = "終了";
            // 
            // textTo
            // 
            this.textTo.Location = new System.Drawing.Point(242, 202);
            this.textTo.Name = "textTo";
            this.textTo.Size = new System.Drawing.Size(100, 19);
            this.textTo.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 233);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 12);
            this.label3.Text = "期間名";
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(78, 230);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(334, 19);
            this.textName.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 261);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 12);
            this.label4.Text = "メッセージ";
            // 
            // textMessage
            // 
            this.textMessage.Location = new System.Drawing.Point(78, 258);
            this.textMessage.Multiline = true;
            this.textMessage.Name = "textMessage";
            this.textMessage.Size = new System.Drawing.Size(334, 80);
            this.textMessage.TabIndex = 4;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(175, 348);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "追加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(256, 348);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Text = "削除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(337, 348);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmPeriod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(424, 383);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textFrom);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textTo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textMessage);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPeriod";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "期間";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
