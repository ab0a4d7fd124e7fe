/*
 * A Windows Forms main window for a dated journal whose entries appear in a ListView filtered by
 * text, excluded text, points, period, hour and weekday, and whose selected entry is loaded with
 * its images, links and ranking into an editor. The constructor imports files from two configured
 * folders, then MainFormLoad asks for the password, re-keys every store when it changes, reads
 * them and restores layout and filters. The form title doubles as the current entry's key in
 * "yyyy/MM/dd HH:mm:ss" form, or equals title2 when no entry is open. A red save button is the
 * unsaved-change flag checked by isSave_and_Save, and now_state must be nonzero whenever code
 * rather than the user fills the editor, so that loading text is not taken as an edit. Closing
 * saves pending text, writes sizes and positions back to clsI and ends the stores.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace Braderen
{
	public class MainForm : System.Windows.Forms.Form
	{
		
		clsIni clsI = new clsIni();			//設定
		/// <summary>
		/// Built in the constructor after clsR, because clsData takes the ranking object; it is
		/// null until then.
		/// </summary>
		clsData clsD = null;		//データベース
		clsLink clsL = new clsLink();	//リンク
		clsPeriod clsP = new clsPeriod();	//履歴
		/// <summary>
		/// Built in the constructor with this form, listBox1 and the filter box, so it can only
		/// exist after InitializeComponent.
		/// </summary>
		clsMan clsM = null;		//登場物
		clsRank clsR = null;	//ランキング

		/// <summary>
		/// Copied from the window title in the constructor.
		/// </summary>
		static public string version = ""; //バージョン情報
		
		/// <summary>
		/// Title as set at startup; a form title equal to this, or empty, means no entry is open
		/// and a save must create a new key.
		/// </summary>
		string title2 = null;
		/// <summary>
		/// 処理状態
		///   0:通常状態
		///   1:登録チェックを行わない
		///   2:日付から
		///   4:メール
		/// </summary>
		int now_state = 9;

		/// <summary>
		/// yyyyMMdd of the last date dateChange handled; a repeat of the same day returns early.
		/// </summary>
		string NowDate = null;		//前日付
		/// <summary>
		/// True once an existing entry's text has been loaded; while false, an empty editor clears
		/// the unsaved flag in isSave_and_Save.
		/// </summary>
		bool readText = false;
		
		/// <summary>
		/// True while both filter boxes still show their placeholder text; setList ignores them
		/// until FilterEnter clears them on first focus.
		/// </summary>
		bool isFilterFirst = true;		
		
		//構造体 画像格納
		public struct ImgStruct
		{
			public Image img;	//画像
			/// <summary>
			/// The x1..y2 rectangle is where panel4_Paint last drew the image; panel4_MouseClick
			/// hit-tests clicks against it.
			/// </summary>
			public int x1;
			public int y1;
			public int x2;
			public int y2;
		}
		///<summary>既に取得済みMonth</summary>
		ArrayList monList = new ArrayList();
		
		/// <summary>
		/// Stays 0 until MainFormLoad finishes. Detail_Changed returns early while it is 0, so
		/// filling the hour boxes during load does not rebuild the list.
		/// </summary>
		int intt =0;

		/// <summary>
		/// ImgStruct items for the open entry, rebuilt by ImageShow; a non-empty list makes the
		/// save pass the "1" image flag.
		/// </summary>
		ArrayList imgary = new ArrayList();		//画像用配列
		
		/// <summary>
		/// Set after a text import completes, so the constructor ends the data store once to write
		/// what was imported.
		/// </summary>
		bool issave = false;

		/// <summary>
		/// Lower bound for rightleft; Load sets it to the first day of the earliest stored month.
		/// </summary>
		DateTime oldestdate = DateTime.Now;

		/// <summary>
		/// Start date of the last DateChanged event acted on, so repeated events for the same day
		/// do nothing.
		/// </summary>
		DateTime preDt = DateTime.Now;
		
		/// <summary>大画像と小画像のパス</summary>
		string[] impath = new string[2];
		
		/// <summary>
		/// 画像ファイル最終更新日時
		/// 絵を書くボタンを押して画像を作ったときに、作ったファイルの日時を入れて
		/// 保存時に最終更新日時が大きくなっていたら画像を書き込む。
		/// </summary>
		DateTime dtUpdate = DateTime.Parse("1990/01/01");
		
		/// <summary>キー押下前の選択インデックス</summary>
		int prekey = 0;
		/// <summary>
		/// Order matters here: controls must exist before clsM takes listBox1 and filter, and clsR
		/// must exist before clsD. Imports run before the password dialog in Load, using the
		/// password clsD already holds.
		/// </summary>
		public MainForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			version = this.Text;

			clsR = new clsRank(clsI);
			clsD = new clsData(clsI, clsR);
			clsM = new clsMan(this, listBox1, filter, clsI);
			
			// The first folder is read in file-date mode (Shift_JIS text, timestamp from file
			// creation time); the second in name-date mode (UTF-8, timestamp from a 14-character
			// file name, content decoded with the password).
			exeImport(clsI.strImport,true);
			exeImport(clsI.txtImpFileName,false);
			
			// Ends the data store only when some text import ran, so imported entries are written
			// before the window appears.
			if(issave)
				clsD.end();

			// Captured after InitializeComponent, so it is the title set there.
			title2 = this.Text;
			
		}

		///---------------------------------------------
		/// <summary>
		/// ファイル検索と判断
		/// </summary>
		/// <param name="importDir"></param>
		/// <param name="isfiledate"></param>
		//---------------------------------------------
		public void exeImport(string importDir,bool isfiledate)
		{
			// A missing folder is skipped silently. Each file is tested in order: .dt files are
			// deleted, .dat files are password-checked, a 14-character name is handled only in
			// name-date mode, and .txt only in file-date mode, so a .dat file never reaches the
			// text branches.
			if(Directory.Exists(importDir)){
				
				string[] files = Directory.GetFiles(importDir);
				foreach (string file in files){
					string ex = Path.GetExtension(file).ToLower();
					if(ex.Equals(".dt")){
						//古いファイルは削除する
						File.Delete(file);
					}else if(ex.Equals(".dat")){
						monmon mon = new monmon(Path.GetFileName(file));
						// The password carried by the .dat file must equal the store's; otherwise
						// the file is left in place and only a message is shown.
						string pass = mon.getPassword(importDir);
						if(clsD.getPassword() == pass){
							// The file's month is passed to setMonth before each of its lines goes
							// to setDataImp; the file is deleted only after every line was passed.
							clsD.setMonth(mon.name, 1);
							for(int i = 0; i < mon.ary_dat.Count; i++){
								string dat = (string)mon.ary_dat[i];
								clsD.setDataImp(dat);
							}
							File.Delete(file);
						}else{
							MessageBox.Show(Path.GetFileName(file) + "のパスワードが不正です。");
						}
					}else if(Path.GetFileNameWithoutExtension(file).Length == 14 && !isfiledate){
						exeTxtImp(file,false,Encoding.UTF8);
					}else if(ex.Equals(".txt") && isfiledate){
						exeTxtImp(file,true,Encoding.GetEncoding("Shift_JIS"));
					}

				}
			}
		}
		/// <summary>
		/// Reads all lines of one file and stores them as a single entry. In file-date mode lines
		/// are joined with CRLF and stamped with the file's creation time; otherwise they are
		/// joined with no separator, stamped from the file name and decoded with the current
		/// password. Any exception, such as a name that is not a valid timestamp, shows a failure
		/// message, keeps the file and leaves issave unchanged.
		/// </summary>
		public void exeTxtImp(string s, bool isfiledate, Encoding enc)
		{
			try{
				ArrayList ary = new ArrayList();
				string str = "";
				util.read(ary,s,enc);
				if(ary.Count > 0)
				{
					foreach ( string u in ary)
					{
						str += u;
						if(isfiledate)
							str += "\r\n";
					}
					DateTime dt = DateTime.Now;
					if(isfiledate){
						dt = System.IO.File.GetCreationTime(s);//作成日時
					}else{
						// ParseExact throws when the name is not a real timestamp; the catch below
						// reports the file.
						dt = DateTime.ParseExact (Path.GetFileNameWithoutExtension(s),"yyyyMMddHHmmss",null);
						// Decoding with a different password is expected to give empty text, which
						// the check below treats as a password mismatch.
						str = util.dec(clsD.getPassword(),str);
					}
					if(str.Length > 0)
						clsD.setData_date(dt,str,"0");
				}
				// File-date files are always deleted once read; name-date files only when decoding
				// produced text, so a file with the wrong password stays for a later run.
				if(isfiledate||str.Length>0){
					File.Delete(s);
				}else if(!isfiledate){
					MessageBox.Show(Path.GetFileName(s) + "のパスワードは異なります。");
				}
				issave = true;
			}catch(Exception){
				MessageBox.Show(Path.GetFileName(s) + "の取り込みに失敗しました。");
			}
		}
		
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		public ListView listView1;

		/// <summary>
		/// Left splitter; Splitter1SplitterMoved resizes the last list column whenever it moves.
		/// </summary>
		Splitter splitter1;
		
		/// <summary>
		/// Shared handlers are wired here: filter and filterX share FilterTextChanged, bleft and
		/// bright share brightleft_Click, showBtn and import_button share showBtn_import_Click
		/// (told apart by sender), and the drop targets share Image_DragDrop and panel4_DragEnter.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.filter = new System.Windows.Forms.TextBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblPoint = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.txtRank = new System.Windows.Forms.TextBox();
			this.cmdRank = new System.Windows.Forms.ComboBox();
			this.BtnHatena = new System.Windows.Forms.Button();
			this.listLink = new System.Windows.Forms.ListBox();
			this.pictureT = new System.Windows.Forms.PictureBox();
			this.pictureM = new System.Windows.Forms.PictureBox();
			this.bleft = new System.Windows.Forms.Button();
			this.bright = new System.Windows.Forms.Button();
			this.textHead = new System.Windows.Forms.TextBox();
			this.import_button = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.showBtn = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.listView1 = new System.Windows.Forms.ListView();
			this.panel3 = new System.Windows.Forms.Panel();
			this.filterP = new System.Windows.Forms.ComboBox();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.button5 = new System.Windows.Forms.Button();
			this.btnImage = new System.Windows.Forms.Button();
			this.btnJUN = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.filterX = new System.Windows.Forms.TextBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButton7 = new System.Windows.Forms.RadioButton();
			this.radioButton6 = new System.Windows.Forms.RadioButton();
			this.radioButton5 = new System.Windows.Forms.RadioButton();
			this.radioButton4 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.checkedListBox2 = new System.Windows.Forms.CheckedListBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ChkFilter = new System.Windows.Forms.CheckBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.chkImg = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbP = new System.Windows.Forms.ComboBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureM)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.SuspendLayout();
			// 
			// filter
			// 
			this.filter.Location = new System.Drawing.Point(0, 206);
			this.filter.Name = "filter";
			this.filter.Size = new System.Drawing.Size(231, 19);
			this.filter.TabIndex = 8;
			this.filter.Text = "フィルター";
			this.filter.TextChanged += new System.EventHandler(this.FilterTextChanged);
			this.filter.Enter += new System.EventHandler(this.FilterEnter);
			this.filter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filter_KeyDown);
			this.filter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(234, 125);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(10, 506);
			this.splitter1.TabIndex = 18;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.Splitter1SplitterMoved);
			// 
			// panel1
			// 
			this.panel1.AllowDrop = true;
			this.panel1.Controls.Add(this.lblPoint);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.linkLabel1);
			this.panel1.Controls.Add(this.txtRank);
			this.panel1.Controls.Add(this.cmdRank);
			this.panel1.Controls.Add(this.BtnHatena);
			this.panel1.Controls.Add(this.listLink);
			this.panel1.Controls.Add(this.pictureT);
			this.panel1.Controls.Add(this.pictureM);
			this.panel1.Controls.Add(this.bleft);
			this.panel1.Controls.Add(this.bright);
			this.panel1.Controls.Add(this.textHead);
			this.panel1.Controls.Add(this.import_button);
			this.panel1.Controls.Add(this.btnClose);
			this.panel1.Controls.Add(this.showBtn);
			this.panel1.Controls.Add(this.btnSave);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(234, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(547, 125);
			this.panel1.TabIndex = 11;
			// 
			// lblPoint
			// 
			this.lblPoint.AutoSize = true;
			this.lblPoint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			this.lblPoint.Location = new System.Drawing.Point(491, 104);
			this.lblPoint.Name = "lblPoint";
			this.lblPoint.Size = new System.Drawing.Size(31, 12);
			this.lblPoint.TabIndex = 35;
			this.lblPoint.Text = "Point";
			this.lblPoint.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblPoint_MouseDown);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(468, 105);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(17, 12);
			this.label6.TabIndex = 34;
			this.label6.Text = "位";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(12, 104);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(56, 12);
			this.linkLabel1.TabIndex = 33;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "ランキング：";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// txtRank
			// 
			this.txtRank.Location = new System.Drawing.Point(423, 102);
			this.txtRank.Name = "txtRank";
			this.txtRank.Size = new System.Drawing.Size(39, 19);
			this.txtRank.TabIndex = 32;
			this.txtRank.TextChanged += new System.EventHandler(this.TextBoxBeforeTextChanged);
			this.txtRank.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRank_KeyPress);
			// 
			// cmdRank
			// 
			this.cmdRank.FormattingEnabled = true;
			this.cmdRank.Location = new System.Drawing.Point(74, 101);
			this.cmdRank.Name = "cmdRank";
			this.cmdRank.Size = new System.Drawing.Size(343, 20);
			this.cmdRank.TabIndex = 31;
			this.cmdRank.TextChanged += new System.EventHandler(this.TextBoxBeforeTextChanged);
			// 
			// BtnHatena
			// 
			this.BtnHatena.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.BtnHatena.Location = new System.Drawing.Point(364, 3);
			this.BtnHatena.Name = "BtnHatena";
			this.BtnHatena.Size = new System.Drawing.Size(53, 23);
			this.BtnHatena.TabIndex = 29;
			this.BtnHatena.Text = "?";
			this.BtnHatena.UseVisualStyleBackColor = true;
			this.BtnHatena.Click += new System.EventHandler(this.BtnHatena_Click);
			// 
			// listLink
			// 
			this.listLink.FormattingEnabled = true;
			this.listLink.ItemHeight = 12;
			this.listLink.Items.AddRange(new object[] {
			"編集"});
			this.listLink.Location = new System.Drawing.Point(423, 7);
			this.listLink.Name = "listLink";
			this.listLink.Size = new System.Drawing.Size(118, 88);
			this.listLink.TabIndex = 28;
			this.listLink.SelectedIndexChanged += new System.EventHandler(this.listLink_SelectedIndexChanged);
			// 
			// pictureT
			// 
			this.pictureT.Location = new System.Drawing.Point(357, 29);
			this.pictureT.Name = "pictureT";
			this.pictureT.Size = new System.Drawing.Size(60, 66);
			this.pictureT.TabIndex = 27;
			this.pictureT.TabStop = false;
			this.pictureT.Click += new System.EventHandler(this.pictureT_Click);
			// 
			// pictureM
			// 
			this.pictureM.Location = new System.Drawing.Point(291, 29);
			this.pictureM.Name = "pictureM";
			this.pictureM.Size = new System.Drawing.Size(60, 66);
			this.pictureM.TabIndex = 26;
			this.pictureM.TabStop = false;
			this.pictureM.Click += new System.EventHandler(this.pictureM_Click);
			// 
			// bleft
			// 
			this.bleft.Image = ((System.Drawing.Image)(resources.GetObject("bleft.Image")));
			this.bleft.Location = new System.Drawing.Point(74, 3);
			this.bleft.Name = "bleft";
			this.bleft.Size = new System.Drawing.Size(53, 23);
			this.bleft.TabIndex = 25;
			this.bleft.UseVisualStyleBackColor = true;
			this.bleft.Click += new System.EventHandler(this.brightleft_Click);
			// 
			// bright
			// 
			this.bright.Image = ((System.Drawing.Image)(resources.GetObject("bright.Image")));
			this.bright.Location = new System.Drawing.Point(192, 3);
			this.bright.Name = "bright";
			this.bright.Size = new System.Drawing.Size(53, 23);
			this.bright.TabIndex = 24;
			this.bright.UseVisualStyleBackColor = true;
			this.bright.Click += new System.EventHandler(this.brightleft_Click);
			// 
			// textHead
			// 
			this.textHead.BackColor = System.Drawing.Color.Black;
			this.textHead.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.textHead.Location = new System.Drawing.Point(10, 29);
			this.textHead.Multiline = true;
			this.textHead.Name = "textHead";
			this.textHead.Size = new System.Drawing.Size(275, 66);
			this.textHead.TabIndex = 23;
			this.textHead.Click += new System.EventHandler(this.textHead_Click);
			this.textHead.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textHead_MouseClick);
			this.textHead.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textHead_MouseDown);
			// 
			// import_button
			// 
			this.import_button.Image = ((System.Drawing.Image)(resources.GetObject("import_button.Image")));
			this.import_button.Location = new System.Drawing.Point(308, 3);
			this.import_button.Name = "import_button";
			this.import_button.Size = new System.Drawing.Size(53, 23);
			this.import_button.TabIndex = 22;
			this.import_button.UseVisualStyleBackColor = true;
			this.import_button.Click += new System.EventHandler(this.showBtn_import_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(249, 3);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(53, 23);
			this.btnClose.TabIndex = 20;
			this.btnClose.Text = "■";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// showBtn
			// 
			this.showBtn.Image = ((System.Drawing.Image)(resources.GetObject("showBtn.Image")));
			this.showBtn.Location = new System.Drawing.Point(133, 3);
			this.showBtn.Name = "showBtn";
			this.showBtn.Size = new System.Drawing.Size(53, 23);
			this.showBtn.TabIndex = 19;
			this.showBtn.UseVisualStyleBackColor = true;
			this.showBtn.Click += new System.EventHandler(this.showBtn_import_Click);
			// 
			// btnSave
			// 
			this.btnSave.ForeColor = System.Drawing.Color.RosyBrown;
			this.btnSave.Location = new System.Drawing.Point(10, 3);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(58, 23);
			this.btnSave.TabIndex = 11;
			this.btnSave.Text = "●";
			this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
			// 
			// panel2
			// 
			this.panel2.AllowDrop = true;
			this.panel2.Controls.Add(this.listView1);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(234, 631);
			this.panel2.TabIndex = 17;
			// 
			// listView1
			// 
			this.listView1.AllowDrop = true;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(0, 308);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(234, 323);
			this.listView1.TabIndex = 9;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.ListView1SelectedIndexChanged);
			this.listView1.Click += new System.EventHandler(this.ListView1Click);
			this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.Image_DragDrop);
			this.listView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel4_DragEnter);
			this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
			this.listView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyUp);
			// 
			// panel3
			// 
			this.panel3.AllowDrop = true;
			this.panel3.Controls.Add(this.filterP);
			this.panel3.Controls.Add(this.listBox1);
			this.panel3.Controls.Add(this.button5);
			this.panel3.Controls.Add(this.btnImage);
			this.panel3.Controls.Add(this.btnJUN);
			this.panel3.Controls.Add(this.btnAdd);
			this.panel3.Controls.Add(this.filterX);
			this.panel3.Controls.Add(this.tabControl1);
			this.panel3.Controls.Add(this.filter);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(234, 308);
			this.panel3.TabIndex = 23;
			// 
			// filterP
			// 
			this.filterP.FormattingEnabled = true;
			this.filterP.Items.AddRange(new object[] {
			"Point",
			"1",
			"2",
			"3",
			"4",
			"5",
			"10",
			"30",
			"50"});
			this.filterP.Location = new System.Drawing.Point(178, 225);
			this.filterP.Name = "filterP";
			this.filterP.Size = new System.Drawing.Size(53, 20);
			this.filterP.TabIndex = 34;
			this.filterP.Text = "Point";
			this.filterP.SelectedIndexChanged += new System.EventHandler(this.filterP_SelectedIndexChanged);
			this.filterP.TextChanged += new System.EventHandler(this.filterP_TextChanged);
			// 
			// listBox1
			// 
			this.listBox1.FormattingEnabled = true;
			this.listBox1.ItemHeight = 12;
			this.listBox1.Items.AddRange(new object[] {
			"編集",
			"編集",
			"編集",
			"編集",
			"編集",
			"編集"});
			this.listBox1.Location = new System.Drawing.Point(121, 250);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(110, 52);
			this.listBox1.TabIndex = 30;
			// 
			// button5
			// 
			this.button5.BackColor = System.Drawing.SystemColors.Control;
			this.button5.ForeColor = System.Drawing.Color.Black;
			this.button5.Location = new System.Drawing.Point(53, 250);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(62, 23);
			this.button5.TabIndex = 32;
			this.button5.Text = "登場物";
			this.button5.UseVisualStyleBackColor = false;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// btnImage
			// 
			this.btnImage.BackColor = System.Drawing.SystemColors.Control;
			this.btnImage.ForeColor = System.Drawing.Color.Black;
			this.btnImage.Location = new System.Drawing.Point(53, 279);
			this.btnImage.Name = "btnImage";
			this.btnImage.Size = new System.Drawing.Size(62, 23);
			this.btnImage.TabIndex = 31;
			this.btnImage.Text = "絵を書く";
			this.btnImage.UseVisualStyleBackColor = false;
			this.btnImage.Click += new System.EventHandler(this.btnImage_Click);
			// 
			// btnJUN
			// 
			this.btnJUN.BackColor = System.Drawing.SystemColors.Control;
			this.btnJUN.ForeColor = System.Drawing.Color.Black;
			this.btnJUN.Location = new System.Drawing.Point(3, 279);
			this.btnJUN.Name = "btnJUN";
			this.btnJUN.Size = new System.Drawing.Size(44, 23);
			this.btnJUN.TabIndex = 30;
			this.btnJUN.Text = "△";
			this.btnJUN.UseVisualStyleBackColor = false;
			this.btnJUN.Click += new System.EventHandler(this.btnJUN_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.btnAdd.ForeColor = System.Drawing.Color.Black;
			this.btnAdd.Location = new System.Drawing.Point(3, 250);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(44, 23);
			this.btnAdd.TabIndex = 29;
			this.btnAdd.Text = "追加";
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// filterX
			// 
			this.filterX.Location = new System.Drawing.Point(0, 225);
			this.filterX.Name = "filterX";
			this.filterX.Size = new System.Drawing.Size(172, 19);
			this.filterX.TabIndex = 26;
			this.filterX.Text = "含まれないフィルター";
			this.filterX.TextChanged += new System.EventHandler(this.FilterTextChanged);
			this.filterX.Enter += new System.EventHandler(this.FilterEnter);
			this.filterX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filter_KeyDown);
			this.filterX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(0, 2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(232, 202);
			this.tabControl1.TabIndex = 25;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.comboBox1);
			this.tabPage1.Controls.Add(this.button4);
			this.tabPage1.Controls.Add(this.button3);
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.monthCalendar1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(224, 176);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "月";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(33, 3);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(70, 20);
			this.comboBox1.TabIndex = 27;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// button4
			// 
			this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
			this.button4.Location = new System.Drawing.Point(109, 2);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(26, 23);
			this.button4.TabIndex = 26;
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button3
			// 
			this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
			this.button3.Location = new System.Drawing.Point(1, 2);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(26, 23);
			this.button3.TabIndex = 25;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButton7);
			this.groupBox1.Controls.Add(this.radioButton6);
			this.groupBox1.Controls.Add(this.radioButton5);
			this.groupBox1.Controls.Add(this.radioButton4);
			this.groupBox1.Controls.Add(this.radioButton3);
			this.groupBox1.Controls.Add(this.radioButton2);
			this.groupBox1.Controls.Add(this.radioButton1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Right;
			this.groupBox1.Location = new System.Drawing.Point(141, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(80, 170);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "表示範囲";
			// 
			// radioButton7
			// 
			this.radioButton7.BackColor = System.Drawing.Color.Transparent;
			this.radioButton7.Location = new System.Drawing.Point(8, 146);
			this.radioButton7.Name = "radioButton7";
			this.radioButton7.Size = new System.Drawing.Size(64, 24);
			this.radioButton7.TabIndex = 9;
			this.radioButton7.Text = "1日";
			this.radioButton7.UseVisualStyleBackColor = false;
			this.radioButton7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton6
			// 
			this.radioButton6.BackColor = System.Drawing.Color.Transparent;
			this.radioButton6.Location = new System.Drawing.Point(8, 125);
			this.radioButton6.Name = "radioButton6";
			this.radioButton6.Size = new System.Drawing.Size(64, 24);
			this.radioButton6.TabIndex = 8;
			this.radioButton6.Text = "1週間";
			this.radioButton6.UseVisualStyleBackColor = false;
			this.radioButton6.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton5
			// 
			this.radioButton5.BackColor = System.Drawing.Color.Transparent;
			this.radioButton5.Location = new System.Drawing.Point(8, 104);
			this.radioButton5.Name = "radioButton5";
			this.radioButton5.Size = new System.Drawing.Size(64, 24);
			this.radioButton5.TabIndex = 7;
			this.radioButton5.Text = "1ヶ月";
			this.radioButton5.UseVisualStyleBackColor = false;
			this.radioButton5.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton4
			// 
			this.radioButton4.BackColor = System.Drawing.Color.Transparent;
			this.radioButton4.Location = new System.Drawing.Point(8, 81);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new System.Drawing.Size(64, 24);
			this.radioButton4.TabIndex = 6;
			this.radioButton4.Text = "3ヶ月";
			this.radioButton4.UseVisualStyleBackColor = false;
			this.radioButton4.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton3
			// 
			this.radioButton3.BackColor = System.Drawing.Color.Transparent;
			this.radioButton3.Location = new System.Drawing.Point(8, 58);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(64, 24);
			this.radioButton3.TabIndex = 5;
			this.radioButton3.Text = "6ヶ月";
			this.radioButton3.UseVisualStyleBackColor = false;
			this.radioButton3.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton2
			// 
			this.radioButton2.BackColor = System.Drawing.Color.Transparent;
			this.radioButton2.Location = new System.Drawing.Point(8, 35);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(64, 24);
			this.radioButton2.TabIndex = 4;
			this.radioButton2.Text = "1年";
			this.radioButton2.UseVisualStyleBackColor = false;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// radioButton1
			// 
			this.radioButton1.BackColor = System.Drawing.Color.Transparent;
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(8, 14);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(64, 24);
			this.radioButton1.TabIndex = 3;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "すべて";
			this.radioButton1.UseVisualStyleBackColor = false;
			this.radioButton1.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
			this.radioButton1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// monthCalendar1
			// 
			this.monthCalendar1.AllowDrop = true;
			this.monthCalendar1.Location = new System.Drawing.Point(1, 28);
			this.monthCalendar1.Name = "monthCalendar1";
			this.monthCalendar1.TabIndex = 2;
			this.monthCalendar1.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.MonthCalendar1DateChanged);
			this.monthCalendar1.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.MonthCalendar1DateSelected);
			this.monthCalendar1.Enter += new System.EventHandler(this.monthCalendar1_Enter);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.label4);
			this.tabPage2.Controls.Add(this.label3);
			this.tabPage2.Controls.Add(this.button2);
			this.tabPage2.Controls.Add(this.checkedListBox2);
			this.tabPage2.Controls.Add(this.textBox2);
			this.tabPage2.Controls.Add(this.textBox3);
			this.tabPage2.Controls.Add(this.label1);
			this.tabPage2.Controls.Add(this.ChkFilter);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(224, 176);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "時 & 週";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(8, 62);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(53, 12);
			this.label4.TabIndex = 11;
			this.label4.Text = "曜日指定";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(122, 12);
			this.label3.TabIndex = 10;
			this.label3.Text = "時間フィルター(0～23時)";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(109, 159);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(56, 23);
			this.button2.TabIndex = 9;
			this.button2.Text = "全選択";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// checkedListBox2
			// 
			this.checkedListBox2.FormattingEnabled = true;
			this.checkedListBox2.Items.AddRange(new object[] {
			"日曜",
			"月曜",
			"火曜",
			"水曜",
			"木曜",
			"金曜",
			"土曜"});
			this.checkedListBox2.Location = new System.Drawing.Point(29, 78);
			this.checkedListBox2.Name = "checkedListBox2";
			this.checkedListBox2.Size = new System.Drawing.Size(74, 102);
			this.checkedListBox2.TabIndex = 8;
			this.checkedListBox2.SelectedValueChanged += new System.EventHandler(this.Detail_Changed);
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(109, 38);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(80, 19);
			this.textBox2.TabIndex = 6;
			this.textBox2.TextChanged += new System.EventHandler(this.Detail_Changed);
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(26, 38);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(57, 19);
			this.textBox3.TabIndex = 5;
			this.textBox3.TextChanged += new System.EventHandler(this.Detail_Changed);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(89, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(17, 12);
			this.label1.TabIndex = 7;
			this.label1.Text = "～";
			// 
			// ChkFilter
			// 
			this.ChkFilter.AutoSize = true;
			this.ChkFilter.Location = new System.Drawing.Point(3, 3);
			this.ChkFilter.Name = "ChkFilter";
			this.ChkFilter.Size = new System.Drawing.Size(100, 16);
			this.ChkFilter.TabIndex = 3;
			this.ChkFilter.Text = "詳細検索を行う";
			this.ChkFilter.UseVisualStyleBackColor = true;
			this.ChkFilter.CheckedChanged += new System.EventHandler(this.ChkFilter_CheckedChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.chkImg);
			this.tabPage3.Controls.Add(this.label5);
			this.tabPage3.Controls.Add(this.cmbP);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(224, 176);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "他";
			this.tabPage3.UseVisualStyleBackColor = true;
			this.tabPage3.Enter += new System.EventHandler(this.tabPage3_Enter);
			// 
			// chkImg
			// 
			this.chkImg.AutoSize = true;
			this.chkImg.Location = new System.Drawing.Point(3, 59);
			this.chkImg.Name = "chkImg";
			this.chkImg.Size = new System.Drawing.Size(66, 16);
			this.chkImg.TabIndex = 3;
			this.chkImg.Text = "画像あり";
			this.chkImg.UseVisualStyleBackColor = true;
			this.chkImg.CheckedChanged += new System.EventHandler(this.chkImg_CheckedChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(4, 4);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 12);
			this.label5.TabIndex = 1;
			this.label5.Text = "期間選択";
			// 
			// cmbP
			// 
			this.cmbP.FormattingEnabled = true;
			this.cmbP.Location = new System.Drawing.Point(0, 21);
			this.cmbP.Name = "cmbP";
			this.cmbP.Size = new System.Drawing.Size(221, 20);
			this.cmbP.TabIndex = 0;
			this.cmbP.SelectedIndexChanged += new System.EventHandler(this.cmbP_SelectedIndexChanged);
			this.cmbP.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filter_KeyPress);
			// 
			// textBox1
			// 
			this.textBox1.AllowDrop = true;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(537, 414);
			this.textBox1.TabIndex = 10;
			this.textBox1.TextChanged += new System.EventHandler(this.TextBox1TextChanged);
			this.textBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.Image_DragDrop);
			this.textBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel4_DragEnter);
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(132, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(70, 23);
			this.button1.TabIndex = 7;
			this.button1.Text = "全選択";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(118, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(17, 12);
			this.label2.TabIndex = 4;
			this.label2.Text = "～";
			// 
			// panel4
			// 
			this.panel4.AllowDrop = true;
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 424);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(537, 82);
			this.panel4.TabIndex = 19;
			this.panel4.DragDrop += new System.Windows.Forms.DragEventHandler(this.Image_DragDrop);
			this.panel4.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel4_DragEnter);
			this.panel4.Paint += new System.Windows.Forms.PaintEventHandler(this.panel4_Paint);
			this.panel4.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel4_MouseClick);
			// 
			// panel5
			// 
			this.panel5.AllowDrop = true;
			this.panel5.Controls.Add(this.textBox1);
			this.panel5.Controls.Add(this.splitter2);
			this.panel5.Controls.Add(this.panel4);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(244, 125);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(537, 506);
			this.panel5.TabIndex = 20;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 414);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(537, 10);
			this.splitter2.TabIndex = 21;
			this.splitter2.TabStop = false;
			this.splitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter2_SplitterMoved);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(781, 631);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Braderen ver3.2.4";
			this.Closed += new System.EventHandler(this.MainFormClosed);
			this.Load += new System.EventHandler(this.MainFormLoad);
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Image_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel4_DragEnter);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureM)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Runs before the form is shown. It builds the list columns, asks for the password,
		/// re-keys and reads the stores, then restores filters and layout; intt is set to 1 last so
		/// filter controls filled here do not rebuild the list.
		/// </summary>
		void MainFormLoad(object sender, EventArgs e)
		{
			//listviewを整える
			listView1.View= View.Details;
			listView1.AllowColumnReorder = true;
			listView1.GridLines = true;
			listView1.Sorting = SortOrder.Descending;
			listView1.Columns.Clear();
			
			// Zero-width first column holds the entry key; list_selected and the mail export read
			// it from item text and SubItems[0].
			listView1.Columns.Add("Date",0,HorizontalAlignment.Left);
			listView1.Columns.Add("日付", clsI.Day, HorizontalAlignment.Left);
			listView1.Columns.Add("時間", clsI.Time, HorizontalAlignment.Left);
			listView1.Columns.Add("日記", clsI.Nikki, HorizontalAlignment.Left);
			// The last column takes what is left of the current list width minus 20; with width
			// 234 and widths 80, 60, 50 it gets 234-80-60-50-20 = 24. It is computed before the
			// saved width is applied on the next line.
			listView1.Columns.Add("ポ", listView1.Width - clsI.Day - clsI.Time - clsI.Nikki-20, HorizontalAlignment.Left);
			
			listView1.Width = clsI.Width;
			this.Height = clsI.FHeight;
			this.Width = clsI.FWidth;
			
			// パスワード 
			clsR.setpass(clsD.getPassword());
			InputForm f = new InputForm();
			f.setPassword(clsD.getPassword());
			f.ShowDialog();
			// Status 99 or 0 ends the application; MainForm_Shown then finds the form disposed and
			// returns.
			if(f.status == 99 || f.status == 0){
				System.Windows.Forms.Application.Exit();
			}
			else{
				// When the dialog returns a different password, every store is re-keyed from old
				// to new before any of them is read.
				if(f.clsF_NEW_password != clsD.getPassword()){
					string old = clsD.getPassword();
					clsD.SetPassword(f.clsF_NEW_password,old);
					clsL.chgpass(f.clsF_NEW_password,old);
					clsP.chgpass(f.clsF_NEW_password,old);
					clsR.chgpass(f.clsF_NEW_password,old);
					clsM.chgpass(f.clsF_NEW_password,old);
				}
				// All four stores are read with the password the dialog returned, whether it
				// changed or not.
				clsL.read(f.clsF_NEW_password);
				clsP.read(f.clsF_NEW_password);
				clsR.read(f.clsF_NEW_password);
				clsM.read(f.clsF_NEW_password);
				
				//ランキングデータをリスト表示する
				for (int i = 0; i < clsR.valueR.Count; i++)
				{
					cmdRank.Items.Add(clsR.valueR[i].ToString());
				}
				
				// Period codes: 0 all, 12 one year, 6 and 3 months, 1 one month, 100 one week, 101
				// one day; RadioButtonCheckedChanged and rightleft use the same codes. Changing
				// Checked here raises RadioButtonCheckedChanged, which already calls setMonth and
				// setList.
				if(clsI.YearCnt == 0)
					radioButton1.Checked =true;
				else if(clsI.YearCnt == 12)
					radioButton2.Checked =true;
				else if(clsI.YearCnt == 6)
					radioButton3.Checked =true;
				else if(clsI.YearCnt == 3)
					radioButton4.Checked =true;
				else if(clsI.YearCnt == 1)
					radioButton5.Checked =true;
				else if(clsI.YearCnt == 100)
					radioButton6.Checked =true;
				else if(clsI.YearCnt == 101)
					radioButton7.Checked =true;
				clsD.setMonth(DateTime.Now.ToString("yyyyMM") , clsI.YearCnt);

				// The title still equals title2, so the list is anchored at the current time.
				setList(filter.Text, filterX.Text, filterP.Text);

				// This fixed size applies only when no saved bounds pass the check below.
				this.ClientSize = new System.Drawing.Size(696, 453);
				this.Width = 789;
				this.Height = 658;

				NowDate=monthCalendar1.SelectionStart.ToString("yyyyMMdd");
				setMonthBold(NowDate);
				monthCalendar1.UpdateBoldedDates();	//太字表示をした場合は必要
				textBox1.Select();

				// Saved bounds are used only when both sizes are positive and both coordinates are
				// above -10.
				if(clsI.FHeight > 0 && clsI.FWidth >0 && clsI.FX >-10 && clsI.FY>-10){
					// Manual, or Mono centres the window again after Load.
					this.StartPosition = FormStartPosition.Manual;
					this.SetBounds(clsI.FX,clsI.FY,clsI.FWidth,clsI.FHeight);
				}

				splitter1.SplitPosition = clsI.spWidth;
				splitter2.SplitPosition = clsI.spWidth2;
				
				// These assignments raise Detail_Changed, which returns at once because intt is
				// still 0.
				textBox3.Text = clsI.DT_From.ToString();
				textBox2.Text = clsI.DT_To.ToString();
				ChkFilter.Checked = clsI.isDetail;
				// Called by hand so the enabled state of the hour and weekday controls follows the
				// restored checkbox. Detail_Changed still returns early because intt is 0.
				this.ChkFilter_CheckedChanged(null,null);


				checkedListBox2.CheckOnClick = true;
				// In w_0 a 0 means the weekday is checked (included) and 1 excluded; index 0 is
				// Sunday, matching the item order.
				checkedListBox2.SetItemChecked(0,clsI.w_0[0] ==0);
				checkedListBox2.SetItemChecked(1,clsI.w_0[1] ==0);
				checkedListBox2.SetItemChecked(2,clsI.w_0[2] ==0);
				checkedListBox2.SetItemChecked(3,clsI.w_0[3] ==0);
				checkedListBox2.SetItemChecked(4,clsI.w_0[4] ==0);
				checkedListBox2.SetItemChecked(5,clsI.w_0[5] ==0);
				checkedListBox2.SetItemChecked(6,clsI.w_0[6] ==0);
				
				//年月リスト（新しいものから）
				string[] arstr = clsD.getDtList();
				// After the ascending sort the first element is the oldest month; the combo box is
				// then filled newest first, with a slash inserted after the four-digit year.
				Array.Sort(arstr);
				for(int i = 0 ; i<arstr.Length;i++)
				{
					if(i == 0)
					{
						oldestdate = DateTime.ParseExact(arstr[0],"yyyyMM",null);
					}
					string strP = arstr[(arstr.Length-i-1)];
					strP = strP.Substring(0,4) + "/" + strP.Substring(4);
					comboBox1.Items.Add(strP);
				}
				// From here on, changes to the hour and weekday controls rebuild the list.
				intt = 1;

				//最初に出す
				textHead.Text = clsP.getData(System.DateTime.Now.ToString("yyyy/MM/dd"));
			}
		}

		//全選択
		void button2_Click(object sender, EventArgs e)
		{
			if(button2.Text == "全選択"){
				button2.Text = "全解除";
				checkedListBox2.SetItemChecked(0,true);
				checkedListBox2.SetItemChecked(1,true);
				checkedListBox2.SetItemChecked(2,true);
				checkedListBox2.SetItemChecked(3,true);
				checkedListBox2.SetItemChecked(4,true);
				checkedListBox2.SetItemChecked(5,true);
				checkedListBox2.SetItemChecked(6,true);

			}
			else{
				button2.Text = "全選択";
				checkedListBox2.SetItemChecked(0,false);
				checkedListBox2.SetItemChecked(1,false);
				checkedListBox2.SetItemChecked(2,false);
				checkedListBox2.SetItemChecked(3,false);
				checkedListBox2.SetItemChecked(4,false);
				checkedListBox2.SetItemChecked(5,false);
				checkedListBox2.SetItemChecked(6,false);
			}
			this.Detail_Changed(sender,e);

		}

		/// <summary>
		/// Applies the hour and weekday filter. It is wired to the hour boxes, the weekday list
		/// and ChkFilter. Invalid input shows a message and leaves the old settings in place.
		/// </summary>
		void Detail_Changed(object sender, EventArgs e)
		{
			if(intt == 0){
				return;
			}
			// Both hour boxes must parse as integers before anything is stored; a non-number shows
			// a message and keeps the previous settings.
			int from, to;
			try{
				from = int.Parse(textBox3.Text);}catch{
				MessageBox.Show("時間フィルターには数字を入力して下さい");
				return;
			}
			try{
				to = int.Parse(textBox2.Text);}catch{
				MessageBox.Show("時間フィルターには数字を入力して下さい");
				return;
			}
			// Each hour must be 0 to 23, so 24 is rejected with a message and nothing is stored.
			if(from <0 || from >23)
				MessageBox.Show("時間フィルターには0～23を入力して下さい");
			else if(to <0 || to >23)
				MessageBox.Show("時間フィルターには0～23を入力して下さい");
			else{
				// Hours, the detail flag and all seven weekday flags are written to clsI before
				// setList, which reads them from there.
				clsI.DT_From = from;
				clsI.DT_To = to;
				clsI.isDetail = ChkFilter.Checked;
				if(textBox3.Text.Length == 0)
					textBox3.Text = "0";
				if(textBox2.Text.Length == 0)
					textBox2.Text = "23";

				//日曜
				if(checkedListBox2.GetItemChecked(0))
					clsI.w_0[0] = 0;
				else
					clsI.w_0[0] = 1;
				//月	
				if(checkedListBox2.GetItemChecked(1))
					clsI.w_0[1] = 0;
				else
					clsI.w_0[1] = 1;
				//火
				if(checkedListBox2.GetItemChecked(2))
					clsI.w_0[2] = 0;
				else
					clsI.w_0[2] = 1;
				//水
				if(checkedListBox2.GetItemChecked(3))
					clsI.w_0[3] = 0;
				else
					clsI.w_0[3] = 1;
				//木
				if(checkedListBox2.GetItemChecked(4))
					clsI.w_0[4] = 0;
				else
					clsI.w_0[4] = 1;
				//金
				if(checkedListBox2.GetItemChecked(5))
					clsI.w_0[5] = 0;
				else
					clsI.w_0[5] = 1;
				//土
				if(checkedListBox2.GetItemChecked(6))
					clsI.w_0[6] = 0;
				else
					clsI.w_0[6] = 1;
				
				setList(filter.Text, filterX.Text, filterP.Text);
			}
		}

		/// <summary>
		/// Enables the hour and weekday controls to match the checkbox, then stores the flag and
		/// rebuilds the list through Detail_Changed.
		/// </summary>
		void ChkFilter_CheckedChanged(object sender, EventArgs e)
		{
			textBox3.Enabled = ChkFilter.Checked;
			textBox2.Enabled = ChkFilter.Checked;
			button2.Enabled = ChkFilter.Checked;
			checkedListBox2.Enabled = ChkFilter.Checked;
			this.Detail_Changed(sender,e);
		}
		
		/// ------------------------------------
		/// <summary>
		/// フォーム終了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		//-------------------------------------
		void MainFormClosed(object sender, System.EventArgs e)
		{
			// Offers to save first, so pending text is stored before the stores are ended below.
			isSave_and_Save(true);

			//windowsに記録する位置
			if(listView1.Dock.Equals(DockStyle.Top))
				clsI.Height = listView1.Height;
			else
				clsI.Width = listView1.Width;

			//listview 列幅を記録する
			clsI.Day = listView1.Columns[1].Width;
			clsI.Time = listView1.Columns[2].Width;
			clsI.Nikki = listView1.Columns[3].Width;
			clsI.Data = listView1.Columns[3].Width;
			clsI.FHeight = this.Height;
			clsI.FWidth = this.Width;
			
			clsI.FX = this.Location.X;
			clsI.FY = this.Location.Y;

			clsI.spWidth = splitter1.SplitPosition;
			clsI.spWidth2 = splitter2.SplitPosition;

			// Each store is ended after all clsI values above are set, so the saved layout is the
			// final one.
			clsI.end();
			clsD.end();
			clsL.end();
			clsR.end();
			clsP.end();
			string fn ;
			// work.png is the scratch drawing made by btnImage_Click; both scratch images are
			// removed on exit.
			fn = Path.Combine(util.GetAppPath(),"work.png");
			if(File.Exists(fn))
				File.Delete(fn);
			fn = Path.Combine(util.GetAppPath(),"work2.png");
			if(File.Exists(fn))
				File.Delete(fn);
		}
		
		#region 選択した日付の処理
		//クリックでも
		void ListView1SelectedIndexChanged(object sender, System.EventArgs ee)
		{
			// Acts only in state 0. State 1 while saving and loading keeps the text assignment
			// from marking the entry dirty; the save button and step buttons are then reset to the
			// clean state.
			if(now_state == 0)
			{
				now_state = 1;
				isSave_and_Save(true);
				if(listView1.SelectedItems.Count > 0)
				{
					list_selected(listView1.SelectedItems[0]);
				}
				now_state = 0;
				
				btnSave.ForeColor = Color.RosyBrown;
				bright.Enabled = true;
				bleft.Enabled = true;
			}
		}
		
		/// <summary>
		/// monList caches the strings whose bolded dates were already added, so each key's dates
		/// are added at most once; callers must call UpdateBoldedDates for them to appear.
		/// </summary>
		void setMonthBold(string dddt)
		{
			if(!monList.Contains(dddt))
			{
				monList.Add(dddt);
				ArrayList ar = clsD.getList2(dddt);
				for (int i =0; i < ar.Count; i ++){
					monthCalendar1.AddBoldedDate(DateTime.ParseExact((string)ar[i], "yyyyMMdd", null));
				}
			}
		}
		/// <summary>
		/// DateChanged can fire more than once for the same day; only a change of day reaches
		/// dateChange.
		/// </summary>
		void MonthCalendar1DateChanged(object sender, DateRangeEventArgs e)
		{
			if(preDt.ToString("yyyyMMdd") != e.Start.ToString("yyyyMMdd")){
				preDt = e.Start;
				dateChange(e.Start);
			}
		}
		
		/// ---------------------------------
		/// <summary>
		/// 日付コントロールで日付が変わった時
		/// - リストビューの日付を指定されたら、その日記を書く
		/// - リストにない日付を指定されたら、新規文章を書く
		/// </summary>
		/// <param name="dt"></param>
		//---------------------------------
		void dateChange(DateTime dt)
		{
			// Acts only in state 0, and sets state 2 while working so the calendar update in
			// list_selected does not recurse. It saves, loads the month, rebuilds the list
			// anchored at the chosen day and opens the first row whose date column contains that
			// day; if none does, the editor is cleared and all rows are unhighlighted.
			if(now_state == 0)
			{
				if(NowDate == dt.ToString("yyyyMMdd"))
					return;
				NowDate = dt.ToString("yyyyMMdd");
				setMonthBold(NowDate);
				
				now_state = 2;
				isSave_and_Save(true);
				btnSave.ForeColor = Color.RosyBrown;
				bright.Enabled = true;
				bleft.Enabled = true;


				//指定された日付から検索する
				bool ShowDate = false;
				string year = dt.ToString("yyyy/MM/dd");
				// setMonth receives the chosen month together with the current period code before
				// the list is rebuilt.
				clsD.setMonth(dt.ToString("yyyyMM") , clsI.YearCnt);
				
				setList(dt.ToString("yyyy/MM/dd HH:mm:ss"), filter.Text, filterX.Text, filterP.Text);
				for(int i = 0 ; i < listView1.Items.Count ; i ++)
				{
					// Column 1 holds the visible date, so Contains matches any time on that day.
					string t = listView1.Items[i].SubItems[1].Text;
					if (t.Contains(year))
					{
						//指定された日付を表示する
						list_selected(listView1.Items[i]);
						ShowDate = true;
						break;
					}
				}
				//日付が見つからなかったら、そのままにしておく
				if(!ShowDate)
				{
					// An empty key resets the title to title2, so the next save creates a new
					// entry.
					setTextShow("","");
					readText = false;
					for(int i = 0, loopTo = listView1.Items.Count; i < loopTo; i++)
						listView1.Items[i].BackColor = Color.White;
				}
				now_state = 0;
			}
		}
		
		//日付を選択した処理
		void list_selected(ListViewItem item)
		{
			// Clears every row highlight first, so at most one row is highlighted. Rows whose key
			// is empty or equals title2 are not opened.
			for(int i = 0, loopTo = listView1.Items.Count; i < loopTo; i++)
				listView1.Items[i].BackColor = Color.White;
			if(item.Text.Length >0 && item.Text != title2)
			{
				item.BackColor = Color.CadetBlue;
				
				setTextShow(clsD.getData(item.Text) , item.Text);
				
				readText = true;
				
				// SetDate raises DateChanged, but dateChange returns because every caller runs
				// with now_state nonzero.
				monthCalendar1.SetDate(System.DateTime.ParseExact(item.Text,"yyyy/MM/dd HH:mm:ss",null));
			}
		}
		
		/// <summary>
		/// Shows one entry: the key becomes the title, then images, links, points, text, filter
		/// hit, item list, ranking and header are filled. An empty key clears all this and restores
		/// title2. Setting the editor text raises TextBox1TextChanged, so callers hold now_state
		/// nonzero.
		/// </summary>
		void setTextShow(string str, string datetime)
		{
			this.Text = datetime;
			
			//画像クラスセット
			System.Drawing.Image img = clsPic.getImage(datetime,"m",ref impath[0]);
			// A null image leaves the previous picture in place; impath receives the file path for
			// the click handlers.
			if (img != null)
				pictureM.Image = img;
			img = clsPic.getImage(datetime,"t",ref impath[1]);
			if (img != null)
				pictureT.Image = img;
			
			clsTool.clsLList(listLink,clsL,datetime);

			lblPoint.Text = "Point";

			//イメージ出力
			ImageShow(datetime);
			textBox1.Text = str;

			//フィルターがあれば、アタマからその場所を選択しておく
			if(filter.Text.Length > 0){
				// IndexOf gives the first occurrence of the filter text, case- and
				// culture-sensitive; -1 skips the selection.
				int hitCount = str.IndexOf(filter.Text);
				if (hitCount >= 0){
					//最終行を選択して、見えるようにする
					textBox1.Select(str.Length-1,1);
					textBox1.ScrollToCaret();
					// あえて続けて
					textBox1.Select(hitCount,filter.Text.Length);
					textBox1.ScrollToCaret();
				}

			}

			clsM.setlist(ref str);
			
			if(datetime!= null && datetime.Trim().Length >0){
				//ランキングとポイントの設定
				string s = "",s2 ="";
				// getRank returns the rank number and fills s with the ranking name and s2 with
				// the point text.
				txtRank.Text = clsD.getRank(datetime,ref s,ref s2).ToString();
				cmdRank.Text = s;
				lblPoint.Text = s2;
			}
			// The key must be exactly "yyyy/MM/dd HH:mm:ss". The header splits it after the tenth
			// character, inserting the weekday: the date, then "(ddd)", then " HH:mm:ss", then
			// clsP's text for that date.
			if(datetime.Length>0){
				DateTime d = System.DateTime.ParseExact (datetime,"yyyy/MM/dd HH:mm:ss",null);
				string str2 = "(" + d.ToString("ddd") + ")";
				
				textHead.Text = datetime.Substring(0,10)  + str2 + datetime.Substring(10) + "\r\n" + clsP.getData(datetime.Substring(0,10));
				
				btnAdd.Text = "更新";
			}else{
				this.Text = title2;
				btnAdd.Text = "追加";
			}
		}
		
		#endregion
		/// <summary>
		/// Anchors the list at the open entry's key, or at the current time when no entry is open.
		/// </summary>
		void setList(string str, string str2, string str3)
		{
			string p = this.Text;
			if(this.Text == title2 || this.Text.Length == 0)
				p = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			setList(p,str,str2, str3);
		}
		
		
		/// ---------------------------------
		/// <summary>
		/// listviewデータを更新する
		/// </summary>
		/// <param name="fmtxt">指定する年月日時分秒</param>
		/// <param name="filterO">フィルターがあれば</param>
		/// <param name="filterX">含まれないフィルター</param>
		/// <param name="filterP">ポイントフィルター</param>
		//--------------------------------
		void setList(string fmtxt, string filterO, string filterX, string filterP)
		{
			//sortMessage 0昇順(古い順)	1降順(新しいじゅん)
			if(clsI.sortMessage == 0)
			{
				// sortMessage 0 lists oldest first with an up triangle, 1 newest first with a down
				// triangle.
				btnJUN.Text = "△";
				listView1.Sorting = SortOrder.Ascending;
			}
			else
			{
				btnJUN.Text = "▽";
				listView1.Sorting = SortOrder.Descending;
			}

			//フィルター未入力なら、抽出条件はクリアする
			if(isFilterFirst)
			{
				// Placeholder texts in the filter boxes are never used as search terms.
				filterO = "";
				filterX = "";
			}

			// Takes characters 0-3, 5-6 and 8-9 of the anchor, turning "yyyy/MM/dd HH:mm:ss" into
			// yyyyMMdd; the anchor must therefore follow that layout for at least ten characters.
			string yyyymm = fmtxt.Substring(0,4)+ fmtxt.Substring(5,2) +fmtxt.Substring(8,2);
			
			ArrayList ar = clsD.getList(yyyymm,filterO,filterX, filterP);
			if(ar.Count >0)
			{
				// The show button is visible only when the filtered list has rows.
				showBtn.Visible = true;
			}else{
				showBtn.Visible = false;
			}
			// For newest-first order the rows from getList are reversed before display.
			if(clsI.sortMessage == 1)
			{
				ArrayList art = new ArrayList();
				for(int i = 0; i < ar.Count ; i++)
				{
					art.Add(ar[ar.Count-i-1]);
				}
				ar = art;
			}
			clsTool.setList2(this.listView1, ar, this.monthCalendar1, filterO, filterX, chkImg.Checked);
		}

		void BtnSaveClick(object sender, System.EventArgs e)
		{
			if(isSave_and_Save(false)){
				setList(filter.Text, filterX.Text, filterP.Text);
			}
		}
		#region 文章を保存する
		/// ---------------------------------------------------
		/// <summary>
		/// 文章を保存する
		/// </summary>
		/// <param name="boo">メッセージを出すか</param>
		/// <returns>保存したかどうか</returns>
		//-------------------------------------------------------
		bool isSave_and_Save(bool boo){
			bool isSave = false;
			// With no loaded entry and an empty editor there is nothing to save, so the unsaved
			// flag is cleared.
			if(!readText && textBox1.Text.Length == 0) {
				btnSave.ForeColor=Color.RosyBrown;
				bright.Enabled = true;
				bleft.Enabled = true;
			}
			// Red is the only sign of unsaved changes.
			if(btnSave.ForeColor == Color.Red){
				//変更あったら
				
				//保存するかどうか
				DialogResult dr=DialogResult.Yes;
				
				// With boo false the save happens without asking; with boo true a No answer leaves
				// everything unsaved and returns false.
				if(boo)
					dr = MessageBox.Show("保存しますか？","メッセージ",MessageBoxButtons.YesNo ,MessageBoxIcon.Question );

				if(boo && dr!= DialogResult.Yes)
					return isSave;
				isSave = true;
				
				btnSave.ForeColor = Color.RosyBrown;
				bright.Enabled = true;
				bleft.Enabled = true;

				// Text that is empty after trimming deletes the entry under the current key from
				// data, links and ranking instead of saving it.
				if(textBox1.Text.Trim().Length == 0)
				{
					//削除
					clsD.delete(this.Text);
					clsL.delete(this.Text);	//リンク
					clsR.delete(this.Text);	//ランキング
					
					setList(filter.Text, filterX.Text, filterP.Text);
					
					return isSave;
				}
				// A new entry's key is built here. If the calendar shows another day, the user
				// chooses between that day and today; choosing today moves the calendar in state 1
				// and restores the editor text, which the date change would otherwise replace.
				if(this.Text == title2 || this.Text.Length == 0)
				{
					if(monthCalendar1.SelectionStart != System.DateTime.Today){
						dr = MessageBox.Show(monthCalendar1.SelectionStart.ToString("yyyy/MM/dd") + "日分の日記として登録しますか？\nはい：" + 
						                     monthCalendar1.SelectionStart.ToString("yyyy/MM/dd") +"日分\nいいえ："  + System.DateTime.Now.ToString("yyyy/MM/dd") +"日分"
						                     ,"メッセージ",MessageBoxButtons.YesNo ,MessageBoxIcon.Question );
						if(dr == DialogResult.No)
						{
							//戻す
							now_state = 1;
							string mem = textBox1.Text;
							monthCalendar1.SelectionStart = System.DateTime.Today;
							clsD.setMonth(System.DateTime.Today.ToString("yyyyMM") , clsI.YearCnt);
							textBox1.Text = mem;
							now_state =0;
						}
					}
					// The key is the calendar date plus the current time, always 19 characters,
					// the length textHead_MouseDown checks.
					this.Text = monthCalendar1.SelectionStart.ToString("yyyy/MM/dd") + " " +  System.DateTime.Now.ToString("HH:mm:ss");
					
				}
				//絵を書いた画像が更新されていれば保存する
				if(dtUpdate > DateTime.Parse("1990/01/01")){
					string fileimage;
					fileimage = Path.Combine(util.GetAppPath(),"work.png");
					if(File.GetLastWriteTime(fileimage) > dtUpdate){
						clsD.SaveImgFile(fileimage,this.Text);
						ImageShow(this.Text);
						dtUpdate = DateTime.Parse("1990/01/01");
					}
				}
				
				// The third argument is "1" when the entry has images, otherwise "0".
				if(imgary.Count>0)
					clsD.setData(this.Text ,textBox1.Text, "1",cmdRank.Text,txtRank.Text,lblPoint.Text);
				else	
					clsD.setData(this.Text ,textBox1.Text, "0",cmdRank.Text,txtRank.Text,lblPoint.Text);
				if(cmdRank.Text.Length>0)
				{
					// A new ranking name joins the drop-down once; an existing one is not added
					// again.
					if(!cmdRank.Items.Contains(cmdRank.Text)){
						cmdRank.Items.Add(cmdRank.Text);
					}
				}
				
				//リストビュー更新
				setList(filter.Text, filterX.Text, filterP.Text);
				
			}			
			return isSave;
		}
		#endregion
		

		/// <summary>
		/// Only user edits (state 0) mark the entry dirty, and the step buttons are disabled while
		/// it is dirty.
		/// </summary>
		void TextBox1TextChanged(object sender, System.EventArgs e)
		{
			if(now_state == 0)
			{
				if(btnSave.ForeColor != Color.Red)
				{
					btnSave.ForeColor=Color.Red;
					bright.Enabled = false;
					bleft.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Ranking edits count as changes only when the editor holds text.
		/// </summary>
		void TextBoxBeforeTextChanged(object sender, System.EventArgs e){
			if(textBox1.Text.Length > 0)
				this.TextBox1TextChanged(sender,e);
		}
		
		/// <summary>
		/// Same width formula as in MainFormLoad, using the current list width.
		/// </summary>
		void Splitter1SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			listView1.Columns[4].Width = listView1.Width - clsI.Day - clsI.Time - clsI.Nikki-20;
			tabControl1.Width = listView1.Width;
		}
				
		/// <summary>
		/// Shared by both filter boxes; any keystroke in either rebuilds the list.
		/// </summary>
		void FilterTextChanged(object sender, System.EventArgs e)
		{
			setList(filter.Text, filterX.Text, filterP.Text);
		}
		
		void MonthCalendar1DateSelected(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{

		}
		/// <summary>
		/// CheckedChanged fires for both the old and the new radio button, so this runs twice per
		/// change; both runs read the final state and give the same code.
		/// </summary>
		void RadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButton1.Checked)
				clsI.YearCnt = 0;
			else if(radioButton2.Checked)
				clsI.YearCnt = 12;
			else if(radioButton3.Checked)
				clsI.YearCnt = 6;
			else if(radioButton4.Checked)
				clsI.YearCnt = 3;
			else if(radioButton5.Checked)
				clsI.YearCnt = 1;
			else if(radioButton6.Checked)
				clsI.YearCnt = 100;
			else if(radioButton7.Checked)
				clsI.YearCnt = 101;
			
			clsD.setMonth(monthCalendar1.SelectionRange.Start.ToString("yyyyMM") , clsI.YearCnt);

			setList(filter.Text, filterX.Text, filterP.Text);
		}
		
		void ListView1Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Runs once; clearing the boxes raises FilterTextChanged, and from then on their text is
		/// used as filters.
		/// </summary>
		void FilterEnter(object sender, System.EventArgs e)
		{
			if(isFilterFirst){
				isFilterFirst = false;
				filter.Text = "";
				filterX.Text = "";
			}
		}
		
		/// ----------------------------------------
		/// <summary>
		/// インポートボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		//-----------------------------------------
		void showBtn_import_Click(object sender, System.EventArgs e){
			// showボタンの場合
			if (sender.Equals(showBtn))
			{
				// The show button opens the message dialog with the period store and settings.
				message ms = new message(this,clsP,clsI);
				ms.ShowDialog();
			}else{//importボタンの場合
				// Builds one text per listed row: the hidden key reformatted with the weekday, a
				// line break, then column 3. State 4 blocks the other handlers while FrmMail is
				// open, and the list is rebuilt afterwards.
				if(now_state == 0)
				{
					ArrayList ary = new ArrayList();
					for (int i = 0; i < listView1.Items.Count; i++)
					{
						System.Text.StringBuilder strbWK = new System.Text.StringBuilder();
						DateTime dtWk = System.DateTime.ParseExact (listView1.Items[i].SubItems[0].Text,"yyyy/MM/dd HH:mm:ss",null);
						strbWK.Append(dtWk.ToString("yyyy/MM/dd(ddd)  HH:mm:ss"));
						strbWK.Append("\r\n");
						
						strbWK.Append(listView1.Items[i].SubItems[3].Text);
						ary.Add(strbWK.ToString());
					}
					now_state =4;
					FrmMail f = new FrmMail(ary,clsI, clsD);
					f.ShowDialog();
					setList(filter.Text, filterX.Text, filterP.Text);
					now_state =0;
				}
			}
		}

		void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		
		#region 過去の文章
		/// <summary>
		/// Enter in a filter box, a period radio button or cmbP opens the show dialog; Handled
		/// stops the key from being processed further.
		/// </summary>
		void filter_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			char ch = e.KeyChar;
			if(ch == '\r'){
				this.showBtn_import_Click(showBtn, null);
				e.Handled =true;
			}
		}
		/// <summary>
		/// Moves the calendar one year back; the resulting DateChanged loads that day through
		/// dateChange, and UpdateBoldedDates shows any dates it bolded.
		/// </summary>
		void button3_Click(object sender, EventArgs e)
		{
			DateTime dt = monthCalendar1.SelectionStart;
			dt=dt.AddYears(-1);
			monthCalendar1.SetDate(dt);
			
			monthCalendar1.UpdateBoldedDates();
		}
		
		void button4_Click(object sender, EventArgs e)
		{
			DateTime dt = monthCalendar1.SelectionStart;
			dt=dt.AddYears(1);
			monthCalendar1.SetDate(dt);
			
			monthCalendar1.UpdateBoldedDates();
				
		}
		
		void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The combo text "yyyy/MM" plus "/01" gives the first day of that month.
			monthCalendar1.SetDate(DateTime.ParseExact(comboBox1.Text+ "/01","yyyy/MM/dd",null));
			monthCalendar1.UpdateBoldedDates();
		}
		#endregion
		
		
		#region 画像
		/// <summary>
		/// 画像表示
		/// </summary>
		/// <param name="str">日時</param>
		void ImageShow(string str)
		{
			// The list is cleared first, so an empty key shows no images. Each stored byte array
			// is decoded into an image; the Refresh call makes panel4 paint them.
			imgary.Clear();
			if (str.Length == 0) return;
			
			//データベースから画像情報取得
			Image img = null;
			ArrayList al = clsD.getImgList(str);
			//画像情報配列化
			for (int i = 0; i < al.Count; i++)
			{
				Byte[] imgb = (Byte[]) al[i];
				System.IO.MemoryStream ms = new System.IO.MemoryStream(imgb);
				img = Image.FromStream(ms);
				ImgStruct imgs = new ImgStruct();
				imgs.img = img;
				imgary.Add(imgs);
			}
			panel4.Refresh();	//リフレッシュしないとpaintイベントが発生しない
		}

		/// <summary>
		/// Scales each image to the panel height by an integer percentage and places them left to
		/// right with a 2-pixel gap. With a panel 82 high and an image 200x164: 8200/164 = 50%,
		/// drawn 100x82, next x = 102. A 300-high image gets 8200/300 = 27%, drawn 81 high.
		/// </summary>
		void panel4_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int x = 0;
			for (int i = 0; i < imgary.Count; i++)
			{
				//画像描画
				ImgStruct s = (ImgStruct)imgary[i];
				s.x1 = x;
				s.y1 = 0;
				int intPer = panel4.Height*100/s.img.Size.Height;
				s.x2 = s.x1+ s.img.Size.Width * intPer/100;
				s.y2 = s.y1+ s.img.Size.Height * intPer/100;
				x = s.x2 + 2;
				// ImgStruct is a value type, so the computed rectangle must be written back for
				// the click hit test to see it.
				imgary[i] = s;
				e.Graphics.DrawImage(s.img, s.x1, s.y1,s.x2-s.x1,s.y2-s.y1);
			}
		}
		void splitter2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			panel4.Refresh();	//画像を作り直す
		}
		
		/// <summary>
		/// Only file drops are handled. An empty editor first gets the text "Image" and is saved,
		/// which gives the entry its key before images are attached to it. After storing the files,
		/// the entry is marked dirty and saved again so the image flag becomes "1".
		/// </summary>
		void Image_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			//ドロップされたかどうか調べる
			if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				if (textBox1.Text.Length == 0)
				{
					//画像しかない場合
					textBox1.Text = "Image";
					btnSave.ForeColor=Color.Red;
					bright.Enabled = false;
					bleft.Enabled = false;
					isSave_and_Save(false);
				}
			 
				//ドロップされたすべてのファイル名を取得する
				string[] files = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
				foreach (string f in files)
				{
					clsD.SaveImgFile(f, this.Text);
				}

				//画像表示
				ImageShow(this.Text);
			 
				btnSave.ForeColor=Color.Red;
				bright.Enabled = false;
				bleft.Enabled = false;
				isSave_and_Save(false);
			}
		}
		
		/// <summary>
		/// Shared by every drop target: only file drops show a drop effect.
		/// </summary>
		void panel4_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
				e.Effect = System.Windows.Forms.DragDropEffects.All;
			else
				e.Effect = System.Windows.Forms.DragDropEffects.None;
		}
		
		void panel4_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Strict comparisons mean a click on an image's edge pixel misses it. delcnt keeps the
			// index of the first image hit, which the delete action passes to DeleteImg.
			int delcnt = -1;
			//クリックした場所に画像があるか探す
			for (int i = 0; i < imgary.Count;i++)
			{
				ImgStruct ig = (ImgStruct)imgary[i];
				if (ig.x1 < e.X && e.X < ig.x2 && ig.y1 < e.Y && e.Y < ig.y2)
				{
					if (delcnt <0)
					{
						delcnt = i;
					}
					
					if (e.Button == System.Windows.Forms.MouseButtons.Right)
					{
						//右クリックされたら保存と削除のメニュー表示
						System.Windows.Forms.ContextMenuStrip csm = new System.Windows.Forms.ContextMenuStrip();
						System.Windows.Forms.ToolStripMenuItem csmi = new System.Windows.Forms.ToolStripMenuItem();
						csmi.Text = "保存";
						// The handler captures ig, so it saves the image that was clicked.
						csmi.Click += delegate(object cs, EventArgs ds)
						{
							System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
							
                            //最初に表示されるファイル名を指定
							sfd.FileName = "img";
							sfd.InitialDirectory = "C:\\";
                            //保存用フィルタ設定は 「表示する名前|拡張子」
							//の形式で記入し、|で複数設定可能
							sfd.Filter = "*.bmp|*.bmp|*.jpg|*.jpg|*.png|*.png|*.gif|*.gif|*.emf|*.emf";
                            //デフォルトのものはpngに
							sfd.FilterIndex = 3;
                            //ダイアログタイトル指定
							sfd.Title = "保存先のファイルを選択してください";
                            //Dialogのフォルダ位置を復元するか
							sfd.RestoreDirectory = true;
                            //上書き確認の警告をするか
							sfd.OverwritePrompt = true;
                            //指定したファイル名が存在しない場合に警告するか
							sfd.CheckPathExists = true;
							
							if (sfd.ShowDialog() == DialogResult.OK)
							{
                                // FilterIndex is 1-based in the filter-string order: bmp, jpg,
                                // png, gif, emf.
                                switch (sfd.FilterIndex)
                                {
                                    case 1:
                                        ig.img.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                        break;
                                    case 2:
                                        ig.img.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        break;
                                    case 3:
                                        ig.img.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Png);
                                        break;
                                    case 4:
                                        ig.img.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                                        break;
                                    case 5:
                                        ig.img.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Emf);
                                        break;
                                }
							}
						};
						csm.Items.Add(csmi);
						//削除
						System.Windows.Forms.ToolStripMenuItem csmi2 = new System.Windows.Forms.ToolStripMenuItem();
						csmi2.Text = "削除";
						// After confirmation the image is removed by index, the strip is redrawn,
						// and the entry is marked dirty and saved silently so the image flag is
						// updated.
						csmi2.Click += delegate(object cs, EventArgs ds)
						{
							if (MessageBox.Show("イメージを削除しますか？(削除すると戻せません)", "イメージの削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								//データベースから削除してから再表示する
								clsD.DeleteImg(this.Text ,delcnt);
								ImageShow(this.Text);
							
								btnSave.ForeColor=Color.Red;
								bright.Enabled = false;
								bleft.Enabled = false;

								isSave_and_Save(false);
							}
						};
						csm.Items.Add(csmi2);
						
						csm.Show(Control.MousePosition);
					}
					else
					{
						//左クリックされたらビューワ表示
						message f = new message(ig.img);
						f.ShowDialog();
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Offers to save, then clears the editor in state 1 so clearing is not taken as an edit;
		/// the title returns to title2, so the next save creates a new entry.
		/// </summary>
		void btnAdd_Click(object sender, EventArgs e)
		{
			isSave_and_Save(true);
			now_state = 1;
			setTextShow("","");
			
			now_state =0;
			cmdRank.Text = "";
		}
		
		void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDownS(sender,e);
		}

		/// <summary>
		/// Ctrl+T with selected text toggles that text in the phrase list: an existing entry is
		/// removed, otherwise it is added. With nothing selected, a menu of the phrases appears at
		/// the cursor, and a click appends the phrase to the end of the box.
		/// </summary>
		void KeyDownS(object sender, KeyEventArgs e)
		{
			TextBox tt = (TextBox)sender;

			if(e.KeyCode == System.Windows.Forms.Keys.T && e.Modifiers ==  Keys.Control)
			{
				//定型文登録
				if(tt.SelectedText.Length >0)
				{
					for(int i = 0 ; i< clsI.aryHanko.Count;i++)
					{
						if(clsI.aryHanko[i].ToString() == tt.SelectedText)
						{
							clsI.aryHanko.RemoveAt(i);
							return;
						}
					}
					clsI.aryHanko.Add(tt.SelectedText);
				}
				else if(clsI.aryHanko.Count >0){
					ContextMenuStrip men = new ContextMenuStrip();
					for(int i = 0 ; i < clsI.aryHanko.Count ; i ++)
					{
						//コンテキストメニュー作成
						ToolStripMenuItem csmi = new ToolStripMenuItem();
						csmi.Text = clsI.aryHanko[i].ToString();
						// csmi is declared inside the loop, so each handler appends its own item's
						// text.
						csmi.Click += delegate(object cs, EventArgs ds)
						{
							tt.AppendText(csmi.Text);
						};
						men.Items.Add(csmi);
					}
					men.Show(Control.MousePosition);
				}
			}
		}
		void filter_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDownS(sender,e);
		}
		/// <summary>
		/// Right steps forward and left back through rightleft; the bolded dates are then
		/// refreshed.
		/// </summary>
		void brightleft_Click(object sender, EventArgs e)
		{

			if(sender.Equals(bright))	//右ボタンか
				rightleft(1);
			else
				rightleft(-1);
			
			monthCalendar1.UpdateBoldedDates();	//太字表示をした場合は必要
		}
		/// <summary>
		/// The step follows the period: a year for 12, six or three months for 6 and 3, one month
		/// for 1 and 0, seven days for 100, and one day when radioButton7 is checked. With code 3
		/// and -1 the date moves three months back. The result is clamped to now and oldestdate.
		/// When no clamp applies and the list for the new date is empty, it steps again in the same
		/// direction.
		/// </summary>
		public void rightleft(int plusminus)
		{
			DateTime dt = monthCalendar1.SelectionStart;
			
			//マンスカレンダー
			if(clsI.YearCnt == 12)
				dt=dt.AddYears(plusminus);
			else if(clsI.YearCnt == 6)
				dt=dt.AddMonths(plusminus*6);
			else if(clsI.YearCnt == 3)
				dt=dt.AddMonths(plusminus*3);
			else if(clsI.YearCnt == 1 || clsI.YearCnt == 0)
				dt=dt.AddMonths(plusminus);
			else if(clsI.YearCnt == 100)
				dt=dt.AddDays(plusminus*7);
			else if(radioButton7.Checked)
				dt=dt.AddDays(plusminus);

			if(dt >DateTime.Now)
			{
				//今日以上は進めない
				dt = DateTime.Now;
				monthCalendar1.SetDate(dt);
				
			}else if(dt < oldestdate){
				//一番古い日付以上は進めない
				dt = oldestdate;
				monthCalendar1.SetDate(dt);
			}else{
				monthCalendar1.SetDate(dt);
				// SetDate raises DateChanged, which rebuilds the list through dateChange before
				// this count is read, provided now_state is 0.
				if(listView1.Items.Count == 0)
					rightleft(plusminus);
			}


		}
		void listLink_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Links need an open entry, so an empty editor is refused.
			if(textBox1.Text.Length == 0){
				MessageBox.Show("リンク元が指定されていません");
			}else{
			
				isSave_and_Save(true);
				
				if(listLink.SelectedItem.ToString().Equals("編集")){
					// The link editor runs with the period set to one month; the previous code is
					// restored and setMonth called again afterwards.
					int bef = clsI.YearCnt;
					clsI.YearCnt = 1;
					
					LinkForm f = new LinkForm(clsD,this.Text, clsL);
					f.setCB(comboBox1);
					f.ShowDialog();
					clsI.YearCnt = bef;
					clsD.setMonth(monthCalendar1.SelectionRange.Start.ToString("yyyyMM") , clsI.YearCnt);
					clsTool.clsLList(listLink,clsL,this.Text);
					
				}else{
					// Any other item is the key of a linked entry; the period is switched to one
					// month before it is opened.
					radioButton5.Checked= true;
					string s = listLink.SelectedItem.ToString();
					// Text from clsL.getData marks a future message, which is not opened here.
					if(clsL.getData(this.Text,s).Length>0){
						//未来
						MessageBox.Show("未来メッセージは編集画面で表示できます");
					}else{
						
						// The linked entry is loaded in state 1, the unsaved flag cleared, and the
						// calendar and list moved to its date.
						now_state =1;
						setTextShow(clsD.getData_for_link(s),s);
						now_state=0;
					
						btnSave.ForeColor = Color.RosyBrown;
						bright.Enabled = true;
						bleft.Enabled = true;
						setDateFromText();
					}
				}
				
			}
		}

		/// <summary>
		/// The title must hold a key in "yyyy/MM/dd HH:mm:ss" form, or ParseExact throws.
		/// </summary>
		void setDateFromText(){
			//日付をセットする＆リストビューをセットする
			clsD.setMonth(DateTime.ParseExact(this.Text,"yyyy/MM/dd HH:mm:ss",null).ToString("yyyyMM"), clsI.YearCnt);
			setList(this.Text,filter.Text, filterX.Text, filterP.Text);
		}
		
		void MainForm_Shown(object sender, EventArgs e)
		{
			// Application.Exit in MainFormLoad has already closed the form.
			if(IsDisposed)
				return;
			// now_state is still 9 here, so clearing the editor is not taken as an edit; state 0
			// then enables normal handling.
			setTextShow("","");
			now_state = 0;
			//メッセージがあれば読んでみる
			int idx = clsL.isMessege();
			if(idx >=0){
				DialogResult dr = MessageBox.Show("メッセージが届いています。取り込みますか？","メッセージ",MessageBoxButtons.YesNo ,MessageBoxIcon.Question );
				if(dr == DialogResult.Yes){
					// All waiting messages are joined, separated by a blank line, into one new
					// entry stamped with the current time, and each is linked to that key.
					// isMessege is called again after each setLink until it returns a negative
					// index.
					this.Text = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

					string bu = clsL.getDelString(idx);
					clsL.setLink(idx, this.Text);
					idx = clsL.isMessege();
					while(idx>=0){
						bu += "\r\n\r\n" + clsL.getDelString(idx);
						clsL.setLink(idx, this.Text);
						idx = clsL.isMessege();
						
					}
					textBox1.Text = bu;
					// Setting the editor text in state 0 marked it dirty, so this silent save
					// stores the collected messages.
					isSave_and_Save(false);
					clsTool.clsLList(listLink,clsL,this.Text);
					
				}
			}
		}
		
		void BtnHatena_Click(object sender, EventArgs e)
		{
			try{
				System.Diagnostics.Process.Start("help/help.html");
			}catch(System.ComponentModel.Win32Exception){
				// Mono opens no document by itself; the desktop's opener is asked instead.
				System.Diagnostics.Process.Start("xdg-open","help/help.html");
			}
			
		}
		/// <summary>
		/// Focus is moved from the calendar to the list as soon as the calendar is entered.
		/// </summary>
		void monthCalendar1_Enter(object sender, EventArgs e)
		{
			listView1.Focus();
		}
		
		/// <summary>
		/// Toggles between 0 (oldest first) and 1 (newest first) and rebuilds the list.
		/// </summary>
		void btnJUN_Click(object sender, EventArgs e)
		{
			if(clsI.sortMessage == 0)
				clsI.sortMessage = 1;
			else
				clsI.sortMessage = 0;
			//reload
			setList(filter.Text, filterX.Text, filterP.Text);
		}
		
		/// <summary>
		/// Marks the entry dirty (with placeholder text if empty), writes a blank imgX by imgY PNG
		/// filled with the named colour, and opens it in the configured tool. Its write time goes
		/// into dtUpdate, so a later save stores it only if the tool changed it.
		/// </summary>
		void btnImage_Click(object sender, EventArgs e)
		{
			if(btnSave.ForeColor != Color.Red)
			{
				btnSave.ForeColor=Color.Red;
				bright.Enabled = false;
				bleft.Enabled = false;
				if(textBox1.Text.Length == 0)
					textBox1.Text = "絵日記";
			}
			
			string fileimage = Path.Combine(util.GetAppPath(),"work.png");
			Bitmap bmp = new Bitmap(clsI.imgX,clsI.imgY);
			Graphics gra = Graphics.FromImage( bmp );
			Brush b =new SolidBrush(Color.FromName(clsI.strColor)) ;
			gra.FillRectangle(b,gra.VisibleClipBounds);
			bmp.Save(fileimage , System.Drawing.Imaging.ImageFormat.Png);
			bmp.Dispose();
			gra.Dispose();

			dtUpdate = File.GetLastWriteTime(fileimage);	//ファイルオープンしたときに最終書き込み日が最新になるので、クリックイベント退避
			
			// A path containing a space is quoted so the tool receives it as one argument.
			if(fileimage.Contains(" "))
				fileimage ="\"" + fileimage +"\"";
			System.Diagnostics.Process.Start(clsI.strTool,fileimage);
			
		}
		void pictureM_Click(object sender, EventArgs e)
		{
			// The path was filled by clsPic.getImage in setTextShow for the open entry.
			string fileimage = impath[0];
			if(fileimage.Contains(" "))
				fileimage ="\"" + fileimage +"\"";
			System.Diagnostics.Process.Start(clsI.strTool,fileimage);
			
		}
		void pictureT_Click(object sender, EventArgs e)
		{
			string fileimage = impath[1];
			if(fileimage.Contains(" "))
				fileimage ="\"" + fileimage +"\"";
			System.Diagnostics.Process.Start(clsI.strTool,fileimage);
		}
		
		void tabPage3_Enter(object sender, EventArgs e)
		{
			// The period list is loaded once, the first time the tab is entered.
			if(this.cmbP.Items.Count == 0){
				//履歴リスト読み込み
				clsP.setClsPList(this.cmbP);
			}
		}
		void cmbP_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 means no period; any other index also stores that period's bounds from clsP.
			clsI.NOSAVE_PERIOD = cmbP.SelectedIndex;
			if(clsI.NOSAVE_PERIOD != 0){
				clsI.NOSAVE_FROM = clsP.intFrom(cmbP.SelectedIndex);
				clsI.NOSAVE_TO = clsP.intTo(cmbP.SelectedIndex);
			}

			setList(filter.Text, filterX.Text, filterP.Text);
		}
		void chkImg_CheckedChanged(object sender, EventArgs e)
		{
			setList(filter.Text, filterX.Text, filterP.Text);
		}
		void textHead_Click(object sender, EventArgs e)
		{
		}
		void textHead_MouseClick(object sender, MouseEventArgs e)
		{

		}
		void textHead_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-click on an open entry (19-character key) changes its time. The dialog
			// returns the new time in clsF_NEW_password, and the new key is the first 11
			// characters (date and space) plus it. Images move first, the text is saved under the
			// new key, links are renamed, and only then is the old key deleted. Any other click
			// opens the period dialog.
			if(e.Button == System.Windows.Forms.MouseButtons.Right && this.Text.Length == 19)
			{//時間変更	
				InputForm f = new InputForm();
				f.setChg(this.Text);
				f.ShowDialog();
				if(f.status!=99)
				{
					string strU = this.Text.Substring(0,11) + f.clsF_NEW_password;
					clsD.changeImg(this.Text,strU);
					
					if(imgary.Count>0)
						clsD.setData(strU ,textBox1.Text, "1",cmdRank.Text,txtRank.Text,lblPoint.Text);
					else	
						clsD.setData(strU ,textBox1.Text, "0",cmdRank.Text,txtRank.Text,lblPoint.Text);
					clsL.change(this.Text, strU);
					clsD.delete(this.Text);
					this.Text = strU;
					setList(filter.Text, filterX.Text, filterP.Text);
				}
			}
			else
			{
				FrmPeriod f = new FrmPeriod(clsP);
				f.ShowDialog();
			}
		}
		void button5_Click(object sender, EventArgs e)
		{
			clsM.show();
		}
		
		/// <summary>
		/// Offers to save, then opens the ranking dialog. A 14-character motoStr in yyyyMMddHHmmss
		/// form is split with separators into an entry key, and that entry is loaded in state 1 and
		/// its date shown.
		/// </summary>
		void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			isSave_and_Save(true);
			string strs = cmdRank.Text;
			FrmRanking f = new FrmRanking(clsR,clsD,clsP,ref strs,this.Text,clsI);
			f.ShowDialog();
			strs  =f.motoStr;
			if(strs.Length ==14)
			{
				StringBuilder strb = new StringBuilder();
				strb.Append(strs.Substring(0,4));strb.Append("/");
				strb.Append(strs.Substring(4,2));strb.Append("/");
				strb.Append(strs.Substring(6,2));strb.Append(" ");
				strb.Append(strs.Substring(8,2));strb.Append(":");
				strb.Append(strs.Substring(10,2));strb.Append(":");
				strb.Append(strs.Substring(12,2));
				now_state = 1;
				setTextShow(clsD.getData_for_link(strb.ToString()),strb.ToString());
				
				now_state=0;
			
				setDateFromText();
			}
			
		}
		/// <summary>
		/// Only digits and backspace (code 8) reach the rank box.
		/// </summary>
		void txtRank_KeyPress(object sender, KeyPressEventArgs e)
		{
			char put = e.KeyChar;
			if(put == 8)
				return;
			if(put< '0' || put >'9')
				e.Handled =true;
				
		}
		
		/// <summary>
		/// Steps to the next period when an arrow key did not move the selection, meaning it was
		/// already at an edge. Down at the last row of an oldest-first list moves forward and
		/// selects the first row; Up at the first row moves the other way and selects the last row.
		/// With a single row, only the arrow direction and sort order decide.
		/// </summary>
		void listView1_KeyUp(object sender, KeyEventArgs e)
		{
			if(listView1.SelectedItems.Count > 0)
			{
				if(listView1.SelectedIndices[0] == prekey){
					//現在リストビューにあわせておく
					
					//1行のみで矢印の場合
					if(listView1.Items.Count == 1 ){
						if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Up ){
							//日付送り
							int zero = 1;
							if(e.KeyCode == Keys.Down)
								zero = 0;
							listView1.Items[prekey].Selected = false;
							
							if(clsI.sortMessage == zero)
								rightleft(1);
							else
								rightleft(-1);
							
							if(e.KeyCode == Keys.Up)
								zero = listView1.Items.Count -1;
							if( listView1.Items.Count>0){
								monthCalendar1.UpdateBoldedDates();
								listView1.Items[zero].Selected = true;
								listView1.Items[zero].Focused = true;
								listView1.Items[zero].EnsureVisible();
							}
						}
					}else{
						if(( e.KeyCode == Keys.Down &&  listView1.SelectedIndices[0] == listView1.Items.Count-1) || ( listView1.SelectedIndices[0] == 0 && e.KeyCode == Keys.Up)){
							//日付送り
							int zero = 0;
							if(e.KeyCode == Keys.Up)
								zero = 1;
							listView1.Items[prekey].Selected = false;
							
							if(clsI.sortMessage == zero)
								rightleft(1);
							else
								rightleft(-1);
							
							if(e.KeyCode == Keys.Up)
								zero = listView1.Items.Count -1;
							if( listView1.Items.Count>0){
								monthCalendar1.UpdateBoldedDates();
								listView1.Items[zero].Selected = true;
								listView1.Items[zero].Focused = true;
								listView1.Items[zero].EnsureVisible();
							}
						}
						
					}
				}
			}
		}
		/// <summary>
		/// Records the selected index before the key moves the selection, for the edge test in
		/// KeyUp.
		/// </summary>
		void listView1_KeyDown(object sender, KeyEventArgs e)
		{
			//現在のリストビューインデックス
			if(listView1.SelectedItems.Count > 0)
				prekey = listView1.SelectedIndices[0];
		}
		
		/// <summary>
		/// Left-click adds a point and right-click removes one, capped at 99. Text that is not a
		/// number counts as 0, so "Point" becomes "01" on a left-click, and "01" returns to "Point"
		/// on a right-click. Changes are marked as edits only when the editor holds text.
		/// </summary>
		void lblPoint_MouseDown(object sender, MouseEventArgs e)
		{
			if(textBox1.Text.Length == 0)
				return;
			TextBox1TextChanged(sender,e);
			int i = 0;
			try{
				i = int.Parse(lblPoint.Text);
			}catch{
			}
			if(e.Button == System.Windows.Forms.MouseButtons.Right)
				i -= 1;
			else
				i += 1;
			
			if(i > 99)
				i = 99;

			if(i <=0)
				lblPoint.Text ="Point";
			else
				lblPoint.Text = i.ToString("00");
				
		}

		void filterP_SelectedIndexChanged(object sender, EventArgs e)
		{
			
		}
		/// <summary>
		/// Rebuilds on every text change; the "Point" placeholder is passed to getList unchanged.
		/// </summary>
		void filterP_TextChanged(object sender, EventArgs e)
		{
			setList(filter.Text, filterX.Text, filterP.Text);
		}
		/// <summary>
		/// The entry editor; its text is what isSave_and_Save stores under the current key.
		/// </summary>
		private TextBox textBox1;
		private Button button1;
		private Label label2;
		/// <summary>
		/// Public because clsM receives it in the constructor.
		/// </summary>
		public TextBox filter;
		private Button showBtn;
		private Button btnClose;
		private Button btnSave;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private RadioButton radioButton3;
		private RadioButton radioButton4;
		private RadioButton radioButton5;
		private RadioButton radioButton6;
		private GroupBox groupBox1;
		private MonthCalendar monthCalendar1;
		
		private Button import_button;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private Button button2;
		private CheckBox ChkFilter;
		private TextBox textBox2;
		private TextBox textBox3;
		private Label label1;
		private CheckedListBox checkedListBox2;
		private Label label3;
		/// <summary>
		/// Image strip drawn by panel4_Paint; also a drop target for image files.
		/// </summary>
		private Panel panel4;
		private Label label4;
		private Button button3;
		private Button button4;
		private ComboBox comboBox1;
		private RadioButton radioButton7;
		
		private Panel panel5;
		private Splitter splitter2;
		
		private TextBox textHead;
		private Button bleft;
		private Button bright;
		private PictureBox pictureM;
		private PictureBox pictureT;
		private TextBox filterX;
		private ListBox listLink;
		private Button btnAdd;
		private Button BtnHatena;
		private Button btnImage;
		private Button btnJUN;
		private TabPage tabPage3;
		private Label label5;
		private ComboBox cmbP;
		private CheckBox chkImg;
		private Button button5;
		/// <summary>
		/// Passed to clsM in the constructor; this form does not fill it after startup.
		/// </summary>
		private ListBox listBox1;
		private TextBox txtRank;
		private ComboBox cmdRank;
		private LinkLabel linkLabel1;
		private Label label6;
		private Label lblPoint;
		private ComboBox filterP;
	}
}
