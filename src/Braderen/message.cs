/*
 * A window that shows either a single image filling the window, closed by a click, or text entries
 * in a RichTextBox with colour and size highlighting. The constructors choose the content: an
 * image, a list of entries with a search key, the main form's list view turned into entries
 * through clsPeriod, or one raw string. show() joins the entries under dash separator lines, in
 * forward or reverse order by clsi.sortMessage, and builds the title from the first and last
 * entries. It then passes the text to show(string, string), which marks the search word and
 * colours each entry's separator, date line and the text up to its first blank line. The ◀ and ▶
 * buttons call the main form's rightleft and rebuild the entries.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Text;
using System.Timers;
using System.Collections;
using System.Net.Sockets;
using Microsoft.VisualBasic;

namespace Braderen
{
    public class message : Form
    {
        /// <summary>
        /// Holds the entries in stored order; show() changes only the order in which they are
        /// displayed.
        /// </summary>
        private ArrayList MainAry = new ArrayList();
        private string keyword;
        private MainForm mf = null;
        private clsIni clsi;
        private clsPeriod clsP;
        private Button button1;
        private RichTextBox richTextBox1;
        private Button button2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button bleft;
        private System.Windows.Forms.Button bright;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Image view: the window is maximized and every other control is hidden, so the picture,
        /// docked to fill, takes the whole window.
        /// </summary>
        public message(System.Drawing.Image i)
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            this.pictureBox1.Visible = true;
            this.pictureBox1.Image = i;
            this.button1.Visible = false;
            this.button2.Visible = false;
            this.bleft.Visible = false;
            this.bright.Visible = false;
            this.richTextBox1.Visible = false;
        }
        /// <summary>
        /// The list is used as given rather than copied. clsi is set first because show() reads
        /// sortMessage.
        /// </summary>
        public message(ArrayList str, string key, clsIni ci)
        {
            this.clsi = ci;
            InitializeComponent();
            // ◀ ▶ step through the main form's list, which this view does not have.
            this.bleft.Visible = false;
            this.bright.Visible = false;
            this.MainAry = str;
            keyword = key;
            this.show();
        }

        /// <summary>
        /// Entries are rebuilt from the main form's list view when the window opens and again after
        /// each ◀ or ▶ step.
        /// </summary>
        public message(MainForm m, clsPeriod p, clsIni ci)
        {
            InitializeComponent();
            this.clsi = ci;
            this.clsP = p;
            this.mf = m;
            this.showMessage();
        }

        public message(string str, string key)
        {
            InitializeComponent();
            // Raw text has no entries to step through or reorder.
            this.button2.Visible = false;
            this.bleft.Visible = false;
            this.bright.Visible = false;
            this.show(str, key);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// With sortMessage 0, entries appear in stored order; otherwise they are reversed. For
        /// example, with three entries and sortMessage 1, j runs 2, 1, 0.
        /// </summary>
        private void show()
        {
            if (this.clsi.sortMessage == 0)
            {
                this.button2.Text = "△"; //▽ △
            }
            else
            {
                this.button2.Text = "▽";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.MainAry.Count; i++)
            {
                int j = 0;
                if (this.clsi.sortMessage == 0)
                {
                    j = i;
                }
                else
                {
                    j = this.MainAry.Count - i - 1;
                }
                string strTemp = (string)this.MainAry[j];
                sb.Append("-------------------------------------------------------");
                sb.Append("\r\n");
                sb.Append(strTemp);
                sb.Append("\r\n");
                // The title uses the first 23 characters of the first and last shown entries,
                // joined with ～. In reverse order the last shown entry goes in front, so both
                // orders give stored-first ～ stored-last. A single entry yields only its own 23
                // characters.
                if (i == 0)
                {
                    this.Text = strTemp.Substring(0, 23);
                }
                else if (i == this.MainAry.Count - 1)
                {
                    if (this.clsi.sortMessage == 0)
                    {
                        this.Text = Text+ " ～ " + strTemp.Substring(0, 23);
                    }
                    else
                    {
                        this.Text = strTemp.Substring(0, 23) + " ～ " + Text;
                    }
                }
            }
            show(sb.ToString(), keyword);
        }
        private void show(string str, string key)
        {
            int j = 0;

            if (str.Length > 0)
            {
                richTextBox1.Select(0, 1);
                richTextBox1.SelectionFont = new System.Drawing.Font("MS UI Gothic", 14, System.Drawing.FontStyle.Regular);
                richTextBox1.SelectionColor = System.Drawing.Color.Black;
            }

            richTextBox1.Text = str;
            // The \r characters are removed because the RichTextBox counts a line break as one
            // character, so positions in this string match positions in the control.
            str = str.Replace("\r", "");
            // The main form's filter text is marked; a form without the main form marks key.
            string word = mf != null ? mf.filter.Text : key;

            if (word != null && word.Length > 0)
            {
                //探索文言
                while (true)
                {
                    // Each occurrence is made red, bold and 20-point, and the search resumes after
                    // it, so overlapping occurrences are not marked.
                    j = str.IndexOf(word, j);
                    if (j == -1)
                        break;
                    richTextBox1.Select(j, word.Length);
                    richTextBox1.SelectionFont = new System.Drawing.Font("MS UI Gothic", 20, System.Drawing.FontStyle.Bold);
                    richTextBox1.SelectionColor = System.Drawing.Color.Red;

                    j += word.Length;
                }

            }
            j = 0;
            // Turning \n into @ keeps every position unchanged and lets the regex "." run across
            // lines. Each match runs from a separator to the first blank line after it, which
            // showMessage places after the clsP line.
            str = str.Replace("\n", "@");
            Regex regex = new Regex("-------------------------------------------------------.+?@@"); //正規表現パターン
            Match mat = regex.Match(str);
            int line = "-------------------------------------------------------".Length;
            // dt is the sample date's length plus two. After each separator, that many characters
            // are coloured blue, and the rest of the match up to the blank line turns lime green.
            int dt = "2007/09/01(土) 00:00:00".Length + 2;
            while (true)
            {
                if (!mat.Success)
                {
                    break;
                }
                key = mat.Value;
                // Finds the matched text again, searching from j, to get its position.
                j = str.IndexOf(key, j);
                if (j == -1)
                    break;
                richTextBox1.Select(j, line);
                richTextBox1.SelectionFont = new System.Drawing.Font("MS UI Gothic", 16, System.Drawing.FontStyle.Regular);
                richTextBox1.SelectionColor = System.Drawing.Color.Violet;
                richTextBox1.Select(j + line, dt);
                richTextBox1.SelectionFont = new System.Drawing.Font("MS UI Gothic", 16, System.Drawing.FontStyle.Regular);
                richTextBox1.SelectionColor = System.Drawing.Color.Blue;
                richTextBox1.Select(j + line + dt, key.Length - line - dt);
                richTextBox1.SelectionFont = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
                richTextBox1.SelectionColor = System.Drawing.Color.LimeGreen;


                j += key.Length;
                mat = mat.NextMatch();
            }
            // Moves the caret to the start and scrolls there.
            richTextBox1.Select(0, 0);
            richTextBox1.ScrollToCaret();  //滚动到当前插入位置
        }

        /// <summary>
        /// Flips the shared clsi.sortMessage and redraws. Only the views that set clsi show this
        /// button.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (this.clsi.sortMessage == 0)
            {
                this.clsi.sortMessage = 1;
            }
            else
            {
                this.clsi.sortMessage = 0;
            }
            this.show();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnRight_Click(object sender, EventArgs e)
        {

        }

        private void btnLeft_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Reads the list view from its last row to its first. The first column must be in
        /// yyyy/MM/dd HH:mm:ss form, or ParseExact throws. It yields a date line "yyyy/MM/dd(ddd)
        /// HH:mm:ss", with the day name taken from the current culture. That line is followed by
        /// clsP's text for the column, a blank line and the fourth column's text.
        /// </summary>
        private void showMessage()
        {
            this.MainAry.Clear();

            for (int i = this.mf.listView1.Items.Count - 1; i >= 0; i--)
            {
                StringBuilder sb = new StringBuilder();
                DateTime a = DateTime.ParseExact(this.mf.listView1.Items[i].SubItems[0].Text, "yyyy/MM/dd HH:mm:ss", null);
                string day1 = "(" + a.ToString("ddd") + ")";
                sb.Append(a.ToString("yyyy/MM/dd(ddd)  HH:mm:ss"));
                sb.Append("\r\n");
                sb.Append(this.clsP.getData(this.mf.listView1.Items[i].SubItems[0].Text));
                sb.Append("\r\n");
                sb.Append("\r\n");
                sb.Append(this.mf.listView1.Items[i].SubItems[3].Text);
                this.MainAry.Add(sb.ToString());
            }
            this.show();
        }

        private void bleft_Click(object sender, EventArgs e)
        {
            // Only the main-form view shows ◀ and ▶, so mf is set whenever these handlers run.
            this.mf.rightleft(-1);
            this.showMessage();
        }

        private void bright_Click(object sender, EventArgs e)
        {
            this.mf.rightleft(1);
            this.showMessage();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(message));
            this.button1 = new System.Windows.Forms.Button();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.bleft = new System.Windows.Forms.Button();
            this.bright = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(130, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(53, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "■";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Font = new System.Drawing.Font("MS UI Gothic", 14.25F);
            this.richTextBox1.Location = new System.Drawing.Point(12, 41);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(725, 633);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.Text = "";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(53, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(749, 675);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // bleft
            // 
            this.bleft.Image = ((System.Drawing.Image)(resources.GetObject("bleft.Image")));
            this.bleft.Location = new System.Drawing.Point(71, 12);
            this.bleft.Name = "bleft";
            this.bleft.Size = new System.Drawing.Size(53, 23);
            this.bleft.TabIndex = 26;
            this.bleft.UseVisualStyleBackColor = true;
            this.bleft.Click += new System.EventHandler(this.bleft_Click);
            // 
            // bright
            // 
            this.bright.Image = ((System.Drawing.Image)(resources.GetObject("bright.Image")));
            this.bright.Location = new System.Drawing.Point(189, 12);
            this.bright.Name = "bright";
            this.bright.Size = new System.Drawing.Size(53, 23);
            this.bright.TabIndex = 27;
            this.bright.UseVisualStyleBackColor = true;
            this.bright.Click += new System.EventHandler(this.bright_Click);
            // 
            // message
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(749, 675);
            this.Controls.Add(this.bright);
            this.Controls.Add(this.bleft);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "message";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "message";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
