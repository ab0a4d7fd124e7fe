/*
 * Shows the entries of one ranking folder in rank order and lets the user reorder them, remove an
 * entry, delete a whole folder, or pick an entry to open. The constructor fills the folder combo
 * from clsR.valueR, and selecting a folder fires cmbFolder_SelectedIndexChanged, which calls
 * showList to rebuild the rows from clsR.getRankList. Every row's Tag holds its raw 14-character
 * key, and the remove and open actions read it from there. The chosen key goes back to the caller
 * through motoStr, and the window bounds are written to clsI when the form closes.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Braderen
{
    /// <summary>
    /// Shows the ranking folders and a folder's entries in rank order. motoStr is the
    /// yyyyMMddHHmmss key of the entry chosen to open, or "" when none is.
    /// </summary>
    public class FrmRanking : Form
    {
        public string motoStr = "";
        private clsRank clsR;
        private clsData clsD;
        private clsIni clsI;
        /// <summary>
        /// Key of the open entry after util.delSlash, compared with the rank-list keys so that its
        /// row can be preselected.
        /// </summary>
        private string key;
        private ComboBox cmbFolder;
        private ListView listView1;
        private Button btnUp;
        private Button btnDown;
        private Button btnRemove;
        private Button btnDeleteFolder;
        private Button btnOpen;
        private Button btnClose;
        private System.ComponentModel.IContainer components = null;

        public FrmRanking(clsRank r, clsData d, clsPeriod p, ref string strs, string key, clsIni ci)
        {
            InitializeComponent();
            this.clsR = r;
            this.clsD = d;
            this.clsI = ci;
            this.key = key;
            // The key must be normalised and stored before a folder is selected below, because
            // that selection already runs showList, which compares against it.
            util.delSlash(ref this.key);
            this.listView1.View = View.Details;
            // Columns are added before the combo is filled, since the first selection fills rows
            // immediately.
            this.listView1.Columns.Add("順位", 40, HorizontalAlignment.Right);
            this.listView1.Columns.Add("日付", 130, HorizontalAlignment.Left);
            this.listView1.Columns.Add("日記", 400, HorizontalAlignment.Left);
            foreach (object o in this.clsR.valueR)
            {
                this.cmbFolder.Items.Add(o);
            }
            // Falls back to the first folder when strs is not among them; with no folders nothing
            // is selected and the list stays empty.
            if (this.cmbFolder.Items.Contains(strs))
                this.cmbFolder.SelectedItem = strs;
            else if (this.cmbFolder.Items.Count > 0)
                this.cmbFolder.SelectedIndex = 0;
            // A stored size of zero means no saved bounds, so the designer's CenterScreen
            // placement is kept.
            if (this.clsI.RWidth > 0 && this.clsI.RHeight > 0)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.SetBounds(this.clsI.RX, this.clsI.RY, this.clsI.RWidth, this.clsI.RHeight);
            }
        }

        /// <summary>
        /// sel is the row index to select after the rebuild, or -1 to select the open entry's row
        /// instead; row i shows rank i+1.
        /// </summary>
        private void showList(int sel)
        {
            this.listView1.Items.Clear();
            ArrayList ary = this.clsR.getRankList(this.cmbFolder.Text);
            if (ary == null)
                return;
            for (int i = 0; i < ary.Count; i++)
            {
                string dt = (string)ary[i];
                string text = this.clsD.getData_for_link(dt);
                ListViewItem item = new ListViewItem((i + 1).ToString());
                // Slices the key "yyyyMMddHHmmss" at offsets 0, 4, 6, 8, 10 and 12 into
                // "yyyy/MM/dd HH:mm:ss", so every key needs at least 14 characters.
                item.SubItems.Add(dt.Substring(0, 4) + "/" + dt.Substring(4, 2) + "/" + dt.Substring(6, 2) + " " + dt.Substring(8, 2) + ":" + dt.Substring(10, 2) + ":" + dt.Substring(12, 2));
                item.SubItems.Add(text.Replace("\r\n", " "));
                // Tag keeps the unformatted key for btnRemove_Click and btnOpen_Click.
                item.Tag = dt;
                this.listView1.Items.Add(item);
                // The open entry is chosen when no other row is asked for.
                if (sel < 0 && dt == this.key)
                    item.Selected = true;
            }
            if (sel >= 0 && sel < this.listView1.Items.Count)
                this.listView1.Items[sel].Selected = true;
        }

        private void cmbFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.showList(-1);
        }

        /// <summary>
        /// pls is -1 for up and +1 for down; chgRank returns the row's new index, and a negative
        /// value leaves the list untouched. The list is rebuilt with that index so the moved row
        /// stays selected.
        /// </summary>
        private void move(int pls)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            int x = this.clsR.chgRank(this.listView1.SelectedIndices[0], pls);
            if (x >= 0)
                this.showList(x);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            this.move(-1);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            this.move(1);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            this.clsR.delete(this.cmbFolder.Text, (string)this.listView1.SelectedItems[0].Tag);
            this.showList(-1);
        }

        private void btnDeleteFolder_Click(object sender, EventArgs e)
        {
            if (this.cmbFolder.Text.Length == 0)
                return;
            if (MessageBox.Show(this.cmbFolder.Text + "を削除しますか？", "フォルダの削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Runs only after the user answers Yes; the folder is removed from clsR first, then
            // from the combo.
            this.clsR.deleteFile(this.cmbFolder.Text);
            this.cmbFolder.Items.Remove(this.cmbFolder.SelectedItem);
            this.cmbFolder.Text = "";
            // No folder is selected any more, so the old rows are cleared.
            this.listView1.Items.Clear();
        }

        /// <summary>
        /// Also handles a double-click on the list. motoStr is set only here, so closing any other
        /// way leaves it "".
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0)
                return;
            this.motoStr = (string)this.listView1.SelectedItems[0].Tag;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Saves the bounds that the constructor restores when the form is next created.
        /// </summary>
        private void FrmRanking_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.clsI.RX = this.Left;
            this.clsI.RY = this.Top;
            this.clsI.RWidth = this.Width;
            this.clsI.RHeight = this.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Esc triggers btnClose through CancelButton; MultiSelect is off, so at most one row is
        /// selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbFolder = new System.Windows.Forms.ComboBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnDeleteFolder = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmbFolder
            // 
            this.cmbFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFolder.Location = new System.Drawing.Point(12, 12);
            this.cmbFolder.Name = "cmbFolder";
            this.cmbFolder.Size = new System.Drawing.Size(200, 20);
            this.cmbFolder.TabIndex = 0;
            this.cmbFolder.SelectedIndexChanged += new System.EventHandler(this.cmbFolder_SelectedIndexChanged);
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 38);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(600, 300);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.DoubleClick += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUp.Location = new System.Drawing.Point(12, 344);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(50, 23);
            this.btnUp.TabIndex = 2;
            this.btnUp.Text = "▲";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDown.Location = new System.Drawing.Point(68, 344);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(50, 23);
            this.btnDown.TabIndex = 3;
            this.btnDown.Text = "▼";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(124, 344);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(90, 23);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "フォルダから外す";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnDeleteFolder
            // 
            this.btnDeleteFolder.Location = new System.Drawing.Point(218, 10);
            this.btnDeleteFolder.Name = "btnDeleteFolder";
            this.btnDeleteFolder.Size = new System.Drawing.Size(90, 23);
            this.btnDeleteFolder.TabIndex = 5;
            this.btnDeleteFolder.Text = "フォルダ削除";
            this.btnDeleteFolder.UseVisualStyleBackColor = true;
            this.btnDeleteFolder.Click += new System.EventHandler(this.btnDeleteFolder_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpen.Location = new System.Drawing.Point(456, 344);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 6;
            this.btnOpen.Text = "開く";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(537, 344);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmRanking
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(624, 379);
            this.Controls.Add(this.cmbFolder);
            this.Controls.Add(this.btnDeleteFolder);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnClose);
            this.Name = "FrmRanking";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ランキング";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmRanking_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
