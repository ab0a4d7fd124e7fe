/*
 * Keeps person profiles, their groups and per-group memo text, and reads and writes them as
 * password-protected files in the profile folder through clsFile. A profile record is one status
 * character, a 6-digit group key, an 8-digit profile key, then the name and filter joined by a
 * tab. A group record is the 6-digit key plus the group name, and a memo line is the 14-digit
 * combined key plus its text. read or load fills the lists, and init rebuilds the names and
 * filters arrays from them; add and delete change only memory. save writes everything back and
 * reloads, and it rewrites only the memo files of groups flagged by status "2" or by the pending
 * deletekey.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace BraderenViewer
{
	/// <summary>
	/// クラス clsMan の概要の説明です。
	/// </summary>
	public class clsMan
	{
		/// <summary>
		/// Profile records; after init, an index here matches the same index in names and filters,
		/// which the int-indexed getters rely on.
		/// </summary>
		public ArrayList ary_State_Key_filter_name;
		public ArrayList ary_State_key_Group;

		private string saveDir = util.GetAppPath("profile");
		private string pawd = "";
		/// <summary>
		/// Combined 14-digit key of a profile whose memo save must drop; "-" means none, and load
		/// resets it to that.
		/// </summary>
		private string deletekey = "-";

		private ArrayList aryName;
		private ArrayList aryGroup;
		/// <summary>
		/// Memo lines of every group loaded so far; loadMemo adds a whole group at once and load
		/// clears it.
		/// </summary>
		private ArrayList aryMemo;
		private ArrayList aryImg;

		private string[] names;
		private string[] filters;

		private clsImage clsImg;
		private clsIni clsI;

		public int getInt(){
			return ary_State_Key_filter_name.Count;
		}
		public string getkey(int cnt){
			string str = (string)ary_State_Key_filter_name[cnt];
			// Skips the status character, leaving group key plus profile key.
			return str.Substring(1,14);
		}
		public string getname(int cnt){
			return names[cnt];
		}
		public string getfilter(int cnt){
			return filters[cnt];
		}
		public string[] getgroup(){
			string[] out1 = new string[ary_State_key_Group.Count];
			for(int i=0;i<out1.Length;i++){
				out1[i] = ary_State_key_Group[i].ToString().Substring(6);
			}
			return out1;
		}
		public string getgroup(string cnt){
			// Only the leading group key is compared, so a full 14-digit key may be passed; "-"
			// means no group matched.
			cnt = cnt.Substring(0,6);
			foreach(string str in ary_State_key_Group){
				if(str.StartsWith(cnt))
					return str.Substring(6);
			}
			return "-";
		}
		/// <summary>
		/// cnt is matched as a prefix; on a miss the memo file of its group is loaded once and
		/// searched again.
		/// </summary>
		public string getMemo(string cnt){
			foreach(string str in aryMemo){
				if(str.StartsWith(cnt)){
					return str.Substring(14);
				}
			}
			loadMemo(cnt);
			foreach(string str in aryMemo){
				if(str.StartsWith(cnt)){
					return str.Substring(14);
				}
			}
			return "-";
		}

		//コンストラクタ
		public clsMan(clsIni clsIn)
		{
			this.clsI = clsIn;
			ary_State_Key_filter_name = new ArrayList();
			ary_State_key_Group = new ArrayList();
			aryName     = new ArrayList();
			aryMemo     = new ArrayList();
			aryImg      = new ArrayList();
			aryGroup    = new ArrayList();
			this.clsImg = new clsImage(saveDir);
		}
		/// <summary>
		/// プロフィール初期化
		/// ファイル読み込みその他をした後必ず呼び出す
		/// </summary>
		public void init()
		{
			// Must run after each change to the record list, because the names and filters arrays
			// are indexed in step with it.
			names   = new string[ary_State_Key_filter_name.Count];
			filters = new string[ary_State_Key_filter_name.Count];
			for(int cnt = 0; cnt < ary_State_Key_filter_name.Count; cnt++){
				string name = (string)ary_State_Key_filter_name[cnt];
				// Skips status, group key and profile key (15 characters) to reach the name, tab
				// and filter.
				name = name.Substring(15);
				string[] names_filters = name.Split('\t');
				names[cnt]   = names_filters[0];
				filters[cnt] = names_filters[1];
			}
		}

		public void read(string ps){
			this.pawd = ps;
			this.clsImg.setPass(this.pawd);
			this.load();
		}

		public void chgpass(string newpass,string oldpass){
			this.pawd = oldpass;
			this.load();
			int cnt   = ary_State_Key_filter_name.Count;
			// Each group's memo file is loaded, so save rewrites it under the new password; the
			// image files are re-keyed too.
			for(int i = 0;i < cnt;i++){
				this.loadMemo(((string)ary_State_Key_filter_name[i]).Substring(1));
				// Status "2" is what makes save add each record's group to the memo files it
				// rewrites.
				ary_State_Key_filter_name[i] = "2" + ((string)ary_State_Key_filter_name[i]).Substring(1);
			}
			foreach(string img in Directory.GetFiles(saveDir, "*.img"))
				this.clsImg.chgpass(Path.GetFileName(img), newpass, oldpass);
			this.pawd = newpass;
			this.save();
		}
		public void delete(string inkey){
			// For a 14-digit key this is the 8-digit profile key, compared with characters 7 to 14
			// of each record.
			string key2 = inkey.Substring(6);
			this.loadMemo(inkey);
			int cnt = 0;
			//プロフィール共通
			foreach(string idn in ary_State_Key_filter_name){
				string key3 = idn.Substring(7,8);
				if(key3 == key2){
                    // The deletion is only recorded here; nothing is written until save.
                    deletekey = idn.Substring(1,14);
					ary_State_Key_filter_name.RemoveAt(cnt);
					break;
				}
				cnt++;
			}
		}
		/// <summary>
		/// 人物プロフィール追加
		/// </summary>
		/// <param name="inkey">プロフィールキー</param>
		/// <param name="name">名前</param>
		/// <param name="filter">フィルタ</param>
		/// <param name="group">グループ名</param>
		/// <param name="memo">プロフィールメモ</param>
		public string add(string inkey,string name,string filter,string group,string memo){
			// The original key is kept to detect a change of group.
			string savekey = inkey;
			if(group.Length == 0)
				group = "-";
			bool isnew    = false;
			string key1   = null;
			int cnt       = 0;
			int prfcnt    = 0;
			int havekey   = 0;
			int grpkey    = 0;

			if(inkey.Length >= 6)
				inkey = inkey.Substring(6);

			//同名グループ
			foreach(string str in ary_State_key_Group){
				string str2 = str.Substring(6);
				if(str2 == group){
					key1 = str.Substring(0,6);
					break;
				}
				cnt++;
				int keyi = int.Parse(str.Substring(0,6));
				if(grpkey < keyi)
					grpkey = keyi;
			}
			if(key1 == null){
				// A new group takes the number after the highest, e.g. keys 000001 and 000004 give
				// 000005.
				key1 = (grpkey+1).ToString("000000");
				ary_State_key_Group.Add(key1 + group);
			}

			//プロフィール共通
			foreach(string idn in ary_State_Key_filter_name){
				string key3 = idn.Substring(7,8);
				if(key3 == inkey){
					// True means the profile key already exists and prfcnt is its index.
					isnew = true;
					break;
				}
				int keyi = int.Parse(key3);
				if(havekey < keyi)
					havekey = keyi;
				prfcnt++;
			}
			//プロフィールキー取得
			if(isnew){
				cnt    = 0;
				// Loads the old and the new group's memo files so save keeps their other memos.
				this.loadMemo(savekey);
				this.loadMemo(key1 + inkey);
				ary_State_Key_filter_name[prfcnt] = "2" + key1 + inkey + name + "\t" + filter;

				// After a group change, deletekey makes save rewrite the old group's file without
				// this profile's memo.
				if(savekey != key1 + inkey)
					this.deletekey = savekey;
				foreach(string idn in aryMemo){
					// Matched by profile key alone, so a memo filed under the old group is found
					// and re-keyed.
					if(idn.Substring(6,8) == inkey){
						this.clsImg.delete(idn.Substring(0,14),0,key1+inkey);
						aryMemo[cnt] = key1 + inkey + memo;
						break;
					}
					cnt ++;
				}
				if(aryMemo.Count == cnt){
					aryMemo.Add(key1 + inkey + memo);
				}
			} else {
				//一意の名前(1億とかまで)作る
				havekey++;
				// One past the highest key in use, e.g. 00000012 gives 00000013.
				inkey = havekey.ToString("00000000");
				//データ追加
				ary_State_Key_filter_name.Add("2" + key1 + inkey + name + "\t" + filter);
				//メモ追加
				this.loadMemo(key1+inkey);
				aryMemo.Add(key1 + inkey + memo);
			}
			// Changes stay in memory until save is called.
			this.init();
			return key1 + inkey;
		}
		public void load(){
			this.deletekey = "-";
			aryMemo.Clear();
			//プロフィール
			ary_State_Key_filter_name = clsFile.read(Path.Combine(util.GetAppPath("profile"), "profile.dt"),ref pawd);
			if(ary_State_Key_filter_name == null)
				ary_State_Key_filter_name = new ArrayList();
			//グループ
			ary_State_key_Group = clsFile.read(Path.Combine(util.GetAppPath("profile"), "group.dt"),ref pawd);
			if(ary_State_key_Group == null)
				ary_State_key_Group = new ArrayList();
			this.init();
		}
		public void loadMemo(string instr){
			// If any line of the group is already loaded the file is not read, so no group is
			// loaded twice.
			string key = instr.Substring(0,6);
			foreach(string str in aryMemo){
				if(str.StartsWith(key)){
					return;
				}
			}
			//メモ
			ArrayList inputMemo = clsFile.read(Path.Combine(util.GetAppPath("profile"), key + ".dt"),ref pawd);
			if(inputMemo != null){
				foreach(string str in inputMemo)
					aryMemo.Add(str);
			}
		}
		/// <summary>
		/// プロフィールの値を保存
		/// </summary>
		public void save(){
			//データ変更があったら保存
			bool changed = false;
			ArrayList deletemem  = new ArrayList();
			ArrayList remainmem = new ArrayList();
			//消すメモが
			if(deletekey != "-"){
				changed = true;
				deletemem.Add(deletekey.Substring(0,6));
			}
			foreach(string str in ary_State_Key_filter_name){
				string stat = str.Substring(0,1);
				string key1 = str.Substring(1,6);
				// Status "1" only forces profile.dt and group.dt to be written; "2" also rewrites
				// that group's memo file.
				if(stat == "1")
					changed = true;
				if(stat == "2"){
					if(!deletemem.Contains(key1))
						deletemem.Add(key1);
					changed = true;
				}
				if(!remainmem.Contains(key1))
					remainmem.Add(key1);
			}
			//ステータス初期化
			int cnt   = ary_State_Key_filter_name.Count;
			for(int i = 0;i < cnt;i++){
				// Statuses are reset before writing, so saved records carry "0".
				ary_State_Key_filter_name[i] = "0" + ((string)ary_State_Key_filter_name[i]).Substring(1);
			}

			//使われなくなったグループ名を削除
			for(int cnt1 = 0;cnt1 < ary_State_key_Group.Count;cnt1++){
				string str = (string)ary_State_key_Group[cnt1];
				if(!remainmem.Contains(str.Substring(0,6))){
					ary_State_key_Group.RemoveAt(cnt1);
					// Steps back so the element shifted into this slot is checked.
					cnt1--;
				}
			}

			//プロフィールデータを保存
			if(changed){
				clsFile.Write(Path.Combine(util.GetAppPath("profile"), "profile.dt"),pawd,ary_State_Key_filter_name,false);
				//グループ保存
				clsFile.Write(Path.Combine(util.GetAppPath("profile"), "group.dt"),pawd,ary_State_key_Group,true);
			}

			//プロフィール内容を保存
			foreach(string str in deletemem){
				ArrayList getkeyMemo = new ArrayList();
				foreach(string im in aryMemo){
					// With deletekey "-" nothing is excluded, since memo lines begin with digits.
					if(im.StartsWith(str) && !im.StartsWith(deletekey))
						getkeyMemo.Add(im);
				}
				//メモが無ければファイルだけ消す
				if(getkeyMemo.Count == 0){
					System.IO.File.Delete(Path.Combine(util.GetAppPath("profile"), str + ".dt"));
				} else {
					clsFile.Write(Path.Combine(util.GetAppPath("profile"), str + ".dt"),pawd,getkeyMemo,false);
				}
			}

			this.load();
		}
	}
}
