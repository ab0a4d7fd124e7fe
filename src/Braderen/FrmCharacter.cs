/*
 * Edits the entries held by clsMan and the pictures clsImage keeps for each of them. setClsM_I
 * must run first: it supplies the three collaborators, restores the saved size and fills the list,
 * whose rows carry each entry's key in Tag. Choosing a row copies its cells into the editors and
 * sets key, which then drives saving, deleting and every image action. New clears key, so the next
 * save adds an entry. The decoded pictures sit in a list parallel to the image list box, and the
 * form's size goes back to clsIni on close.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace Braderen
{
    /// <summary>
    /// Lists the characters kept by clsMan with their name, filter, group and memo, edits them
    /// and their images, and hands a character's filter to the main list.
    /// </summary>
    public class FrmCharacter : Form
    {
        /// <summary>
        /// Null until setClsM_I supplies them; the handlers rely on them.
        /// </summary>
        private clsMan clsM;
        private clsImage clsImg;
        private clsIni clsI;
        /// <summary>
        /// The 14-character group and key of the chosen character; "" for a new one.
        /// </summary>
        private string key = "";
        /// <summary>
        /// Decoded pictures for the current key, in the same order as listImg's items, so one list
        /// box index addresses both.
        /// </summary>
        private ArrayList images = new ArrayList();
        private ListView listView1;
        private Label label1;
        private TextBox textName;
        private Label label2;
        private TextBox textFilter;
        private Label label3;
        private ComboBox cmbGroup;
        private Label label4;
        private TextBox textMemo;
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;
        private Button btnFilter;
        private ListBox listImg;
        private PictureBox pictureBox1;
        private Button btnImgAdd;
        private Button btnImgDel;
        private System.ComponentModel.IContainer components = null;

        public FrmCharacter()
        {
            InitializeComponent();
        }

        public void setClsM_I(clsMan m, clsImage img, clsIni ci)
        {
            this.clsM = m;
            this.clsImg = img;
            this.clsI = ci;
            // Restores the size only when both stored values are positive, so a zero keeps the
            // designer size.
            if (this.clsI.FWidth2 > 0 && this.clsI.FHeight2 > 0)
                this.Size = new System.Drawing.Size(this.clsI.FWidth2, this.clsI.FHeight2);
            this.showList();
        }

        private void showList()
        {
            this.listView1.Items.Clear();
            // Name and filter are read by position i, group and memo by the key k fetched for that
            // position; Tag keeps k so a selection can find the entry again.
            for (int i = 0; i < this.clsM.getInt(); i++)
            {
                string k = this.clsM.getkey(i);
                ListViewItem item = new ListViewItem(this.clsM.getname(i));
                item.SubItems.Add(this.clsM.getfilter(i));
                item.SubItems.Add(this.clsM.getgroup(k));
                item.SubItems.Add(this.clsM.getMemo(k));
                item.Tag = k;
                this.listView1.Items.Add(item);
            }
            // The group choices are refilled from clsM on every refresh.
            this.cmbGroup.Items.Clear();
            this.cmbGroup.Items.AddRange(this.clsM.getgroup());
        }

        private void showImages()
        {
            this.listImg.Items.Clear();
            this.images.Clear();
            this.pictureBox1.Image = null;
            // An entry without a key has not been saved yet, so there is nothing to load.
            if (this.key.Length == 0)
                return;
            ArrayList ary = this.clsImg.getImgList(this.key);
            for (int i = 0; i < ary.Count; i++)
            {
                // Each stored byte array is decoded into an Image, and listImg shows a numbered
                // label for it starting at 1.
                this.images.Add(System.Drawing.Image.FromStream(new MemoryStream((byte[])ary[i])));
                this.listImg.Items.Add("画像" + (i + 1));
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, leaving no item to read.
            if (this.listView1.SelectedItems.Count == 0)
                return;
            ListViewItem item = this.listView1.SelectedItems[0];
            this.key = (string)item.Tag;
            this.textName.Text = item.Text;
            this.textFilter.Text = item.SubItems[1].Text;
            this.cmbGroup.Text = item.SubItems[2].Text;
            this.textMemo.Text = item.SubItems[3].Text;
            this.showImages();
        }

        private void listImg_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listImg.SelectedIndex >= 0)
                this.pictureBox1.Image = (System.Drawing.Image)this.images[this.listImg.SelectedIndex];
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            this.key = "";
            this.textName.Text = "";
            this.textFilter.Text = "";
            this.textMemo.Text = "";
            this.showImages();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.textName.Text.Trim().Length == 0)
            {
                MessageBox.Show("名前を入力して下さい");
                return;
            }
            // add receives the current key, "" for a new entry, and its returned key is kept so
            // later saves and image actions go to the same entry.
            this.key = this.clsM.add(this.key, this.textName.Text, this.textFilter.Text, this.cmbGroup.Text, this.textMemo.Text);
            this.clsM.save();
            this.showList();
            this.showImages();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.key.Length == 0)
                return;
            if (MessageBox.Show(this.textName.Text + "を削除しますか？", "登場物の削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Pictures go through clsImg under the same key before the entry leaves clsM;
            // btnNew_Click then clears key so no action targets the removed entry.
            this.clsImg.delete(this.key, -1, null);
            this.clsM.delete(this.key);
            this.clsM.save();
            this.btnNew_Click(sender, e);
            this.showList();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Only the filter box's text is handed over; the entry need not be saved first.
            this.clsM.setText(this.textFilter.Text);
        }

        private void btnImgAdd_Click(object sender, EventArgs e)
        {
            // Images are stored under the key, so an unsaved entry cannot take one.
            if (this.key.Length == 0)
            {
                MessageBox.Show("先に登録して下さい");
                return;
            }
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "画像|*.bmp;*.jpg;*.png;*.gif|*.*|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.clsImg.save(ofd.FileName, this.key);
                this.showImages();
            }
        }

        private void btnImgDel_Click(object sender, EventArgs e)
        {
            if (this.listImg.SelectedIndex < 0)
                return;
            // The selected position matches the order getImgList returned, since showImages built
            // both lists together.
            this.clsImg.delete(this.key, this.listImg.SelectedIndex, null);
            this.showImages();
        }

        private void FrmCharacter_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Read back by setClsM_I to restore the size.
            this.clsI.FWidth2 = this.Width;
            this.clsI.FHeight2 = this.Height;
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
            this.textName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textFilter = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbGroup = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textMemo = new System.Windows.Forms.TextBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.listImg = new System.Windows.Forms.ListBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnImgAdd = new System.Windows.Forms.Button();
            this.btnImgDel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.listView1.Columns.Add("名前", 80, System.Windows.Forms.HorizontalAlignment.Left);
            this.listView1.Columns.Add("フィルター", 80, System.Windows.Forms.HorizontalAlignment.Left);
            this.listView1.Columns.Add("グループ", 60, System.Windows.Forms.HorizontalAlignment.Left);
            this.listView1.Columns.Add("メモ", 100, System.Windows.Forms.HorizontalAlignment.Left);
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 12);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(340, 420);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(364, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 12);
            this.label1.Text = "名前";
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(430, 12);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(200, 19);
            this.textName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(364, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 12);
            this.label2.Text = "フィルター";
            // 
            // textFilter
            // 
            this.textFilter.Location = new System.Drawing.Point(430, 37);
            this.textFilter.Name = "textFilter";
            this.textFilter.Size = new System.Drawing.Size(200, 19);
            this.textFilter.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(364, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 12);
            this.label3.Text = "グループ";
            // 
            // cmbGroup
            // 
            this.cmbGroup.Location = new System.Drawing.Point(430, 62);
            this.cmbGroup.Name = "cmbGroup";
            this.cmbGroup.Size = new System.Drawing.Size(200, 20);
            this.cmbGroup.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(364, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 12);
            this.label4.Text = "メモ";
            // 
            // textMemo
            // 
            this.textMemo.Location = new System.Drawing.Point(430, 88);
            this.textMemo.Multiline = true;
            this.textMemo.Name = "textMemo";
            this.textMemo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textMemo.Size = new System.Drawing.Size(200, 100);
            this.textMemo.TabIndex = 4;
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(364, 194);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(60, 23);
            this.btnNew.TabIndex = 5;
            this.btnNew.Text = "新規";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(430, 194);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(60, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "登録";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(496, 194);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(60, 23);
            this.btnDelete.TabIndex = 7;
            this.btnDelete.Text = "削除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(562, 194);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(68, 23);
            this.btnFilter.TabIndex = 8;
            this.btnFilter.Text = "フィルター";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // listImg
            // 
            this.listImg.ItemHeight = 12;
            this.listImg.Location = new System.Drawing.Point(364, 230);
            this.listImg.Name = "listImg";
            this.listImg.Size = new System.Drawing.Size(80, 172);
            this.listImg.TabIndex = 9;
            this.listImg.SelectedIndexChanged += new System.EventHandler(this.listImg_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(450, 230);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(180, 202);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabStop = false;
            // 
            // btnImgAdd
            // 
            this.btnImgAdd.Location = new System.Drawing.Point(364, 409);
            this.btnImgAdd.Name = "btnImgAdd";
            this.btnImgAdd.Size = new System.Drawing.Size(38, 23);
            this.btnImgAdd.TabIndex = 10;
            this.btnImgAdd.Text = "追加";
            this.btnImgAdd.UseVisualStyleBackColor = true;
            this.btnImgAdd.Click += new System.EventHandler(this.btnImgAdd_Click);
            // 
            // btnImgDel
            // 
            this.btnImgDel.Location = new System.Drawing.Point(406, 409);
            this.btnImgDel.Name = "btnImgDel";
            this.btnImgDel.Size = new System.Drawing.Size(38, 23);
            this.btnImgDel.TabIndex = 11;
            this.btnImgDel.Text = "削除";
            this.btnImgDel.UseVisualStyleBackColor = true;
            this.btnImgDel.Click += new System.EventHandler(this.btnImgDel_Click);
            // 
            // FrmCharacter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 444);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textFilter);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbGroup);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textMemo);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.listImg);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnImgAdd);
            this.Controls.Add(this.btnImgDel);
            this.Name = "FrmCharacter";
            this.Text = "登場物";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCharacter_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
