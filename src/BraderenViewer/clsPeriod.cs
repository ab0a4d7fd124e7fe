/*
 * Holds named date periods as three parallel lists of from date, to date and label, plus an
 * optional message for each period kept in a per-year file. The period list lives in period.ln
 * under the data folder and is written only by end. Messages go to a file named after the first
 * four characters of the from date. They are cached per year in htBoss, and the year file is
 * rewritten by each add or delete. read sets pawd, which every later file access uses.
 */
using System;
using System.Windows.Forms;
using Braderen;
using System.Collections;
using System.IO;

namespace BraderenViewer
{
	/// <summary>
	/// clsPeriod の概要の説明です。
	/// </summary>
	public class clsPeriod
	{
		/// <summary>
		/// Four-character year mapped to a Hashtable of messages keyed by from date plus to date.
		/// </summary>
		private Hashtable htBoss;
		public  ArrayList FromDate;
		public  ArrayList ToDate;
		public  ArrayList strString;
		private string pawd;
		public clsPeriod()
		{
			htBoss      = new Hashtable();
			strString = new ArrayList();
			FromDate  = new ArrayList();
			ToDate    = new ArrayList();
		}
		public void delete(int i){
			//削除
			// The year's messages are loaded first, so the rewrite keeps the other periods' ones.
			if(htBoss[((string)FromDate[i]).Substring(0,4)] == null)
				htBoss[((string)FromDate[i]).Substring(0,4)] = readH(((string)FromDate[i]).Substring(0,4),pawd);
			Hashtable hs = (Hashtable)htBoss[((string)FromDate[i]).Substring(0,4)];
			if(hs != null && hs.ContainsKey((string)FromDate[i] + (string)ToDate[i]))
				hs.Remove((string)FromDate[i] + (string)ToDate[i]);
			// Rewrites only the year file; period.ln changes when end is called.
			this.save((string)FromDate[i],null);

			FromDate.RemoveAt(i);
			ToDate.RemoveAt(i);
			strString.RemoveAt(i);
		}
		public void delete(string str1,string str2){
			for(int i = 0;i < FromDate.Count;i ++){
				// Matches the period in either order. After a removal the index steps back.
				if(str1.Equals((string)FromDate[i]) && str2.Equals((string)ToDate[i]) || str2.Equals((string)FromDate[i]) && str1.Equals((string)ToDate[i])){
					//削除
					if(htBoss[((string)FromDate[i]).Substring(0,4)] == null)
						htBoss[((string)FromDate[i]).Substring(0,4)] = readH(((string)FromDate[i]).Substring(0,4),pawd);
					Hashtable hs = (Hashtable)htBoss[((string)FromDate[i]).Substring(0,4)];
					if(hs != null && hs.ContainsKey((string)FromDate[i] + (string)ToDate[i]))
						hs.Remove((string)FromDate[i] + (string)ToDate[i]);
					this.save((string)FromDate[i],null);

					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					i--;
				}
			}
		}
		public void AddData(string str1,string str2,string str3,string str4){
			// The message may be empty; a period missing a date or label is ignored.
			if(str1.Length == 0 || str2.Length == 0 || str3.Length == 0)
				return;
			FromDate.Add(str1);
			ToDate.Add(str2);
			strString.Add(str3);
			if((Hashtable)htBoss[str1.Substring(0,4)] == null)
				htBoss[str1.Substring(0,4)] = readH(str1.Substring(0,4),pawd);
			((Hashtable)htBoss[str1.Substring(0,4)])[str1 + str2] = str4;
			this.save(str1,null);
		}
		public string getMessage(string str1,string str2){
			// An uncached year is read from disk without being stored in htBoss; a missing message
			// gives "".
			Hashtable ht = (Hashtable)htBoss[str1.Substring(0,4)];
			if(ht == null)
				ht = readH(str1.Substring(0,4),pawd);
			if(ht.ContainsKey(str1 + str2))
				return ht[str1 + str2].ToString();
			return "";
		}
		public string getData(string str1){
			string out1 = "";
			for(int i=0;i < FromDate.Count;i++){
				// Plain string comparison, inclusive at both ends, which orders fixed-width
				// year-first dates; every matching label is joined with CRLF.
				if(str1.CompareTo(FromDate[i]) >= 0 && str1.CompareTo((string)ToDate[i]) <= 0){
					if(out1.Length == 0)
						out1 = strString[i].ToString();
					else
						out1 = out1 + "\r\n" + strString[i].ToString();
				}
			}
			return out1;
		}
		public string[] getStr(int i){
			string[] outstr = new string[3];
			outstr[0] = FromDate[i].ToString();
			outstr[1] = ToDate[i].ToString();
			outstr[2] = strString[i].ToString();
			return outstr;
		}
		public void read(string inp)
		{
			strString.Clear();
			FromDate.Clear();
			ToDate.Clear();
			// pawd is passed by reference; the lists are filled only when it then equals inp,
			// otherwise they stay empty and inp becomes the password.
			ArrayList aryC= clsFile.read(Path.Combine(util.GetAppPath("data"), "period.ln"),ref pawd);
			//失敗したら
			if(aryC == null){
				pawd = inp;
				return;
			}
			//違うパスワードだったら一時的に使用
			if(!pawd.Equals(inp)){
				pawd = inp;
				return;
			}

			for(int cnt = 0; cnt < aryC.Count; cnt++){
				string strin = (string)aryC[cnt];
				// Each line is a 10-character from date, a 10-character to date, then the label.
				strString.Add(strin.Substring(20));
				FromDate.Add(strin.Substring( 0,10));
				ToDate.Add(strin. Substring(10,10));
			}
			pawd = inp;
		}
		public void save(string str, Hashtable lht2){
			// lht2 lets chgpass write a table read under the old password; with neither table an
			// empty list is written.
			Hashtable lht = (Hashtable)htBoss[str.Substring(0,4)];
			if(lht2 != null)
				lht = lht2;
			ArrayList lia = new ArrayList();
			if(lht != null){
                foreach(DictionaryEntry lde in lht){
					lia.Add(lde.Key);
					lia.Add(lde.Value);
				}
			}
			// Written unsorted, so each key stays before its message.
			clsFile.Write(Path.Combine(util.GetAppPath("data"), str.Substring(0,4)+".ln"),pawd,lia,false);
		}
		public Hashtable readH(string str,string pw){
			Hashtable ht    = new Hashtable();
			ArrayList aryC  = clsFile.read(Path.Combine(util.GetAppPath("data"), str+".ln"),ref pw);
			if(aryC != null){
				// Lines alternate key and message, as save writes them.
				for(int cnt = 0; cnt < aryC.Count; cnt+=2){
					ht[aryC[cnt]] = aryC[cnt+1];
				}
			}
			return ht;
		}

		public void chgpass(string newpass,string oldpass){
			this.read(oldpass);
			// Set before end so period.ln is rewritten with the new password.
			pawd = newpass;
			this.end();
			//全配下
			ArrayList outstr = util.GetFileList(Path.Combine(util.GetAppPath("data"), ""));
			for(int i=0;i<outstr.Count;i++){
				string fol = (string)outstr[i];
				if(fol.EndsWith(".ln")){
					string file = Path.GetFileNameWithoutExtension(fol);
					// Four-character names are the year message files; "link" has four characters
					// too and is skipped.
					if(file.Length == 4 && !file.Equals("link")){
						this.chgpass(file,newpass,oldpass);
					}
				}
			}
		}
		public void chgpass(string file,string newpass,string oldpass){
			Hashtable lht = this.readH(file,oldpass);
			pawd = newpass;
			this.save(file,lht);
		}

		public void end()
		{
			ArrayList ary = new ArrayList();
			for(int cnt = 0; cnt < FromDate.Count; cnt ++){
				string str = (string)FromDate[cnt] + (string)ToDate[cnt] + strString[cnt].ToString();
				ary.Add(str);
			}
			// Lines start with the from date and then the to date, so sorting orders periods by
			// both, and read returns them in that order.
			ary.Sort();
			clsFile.Write(Path.Combine(util.GetAppPath("data"), "period.ln"),pawd,ary,true);
		}
		public void setClsPList(ListView listView1,string str,bool issort){
			listView1.BeginUpdate();
			listView1.Items.Clear();
			for(int cnt = 0; cnt < FromDate.Count; cnt ++){
				if(str.Length == 0 || strString[cnt].ToString().Contains(str)){
					// Item text and last column hold the list index, which stays correct after the
					// view is sorted.
					ListViewItem lvi = new ListViewItem(cnt.ToString());
					lvi.SubItems.Add((string)FromDate[cnt]);
					lvi.SubItems.Add((string)ToDate[cnt]);
					lvi.SubItems.Add(strString[cnt].ToString());
					lvi.SubItems.Add(cnt.ToString());
                    listView1.Items.Add(lvi);
				}
			}
			listView1.EndUpdate();
			if(issort){
				listView1.ListViewItemSorter = new ListViewItemComparer(1);
				listView1.Sort();
			}
		}
		/// <summary>
		/// 手練のカテゴリを設定
		/// </summary>
		public void setClsPList(ComboBox cmb){
			cmb.Items.Clear();
			cmb.Items.Add("");
			// Adds the labels in reverse, down to index 0.
			for(int cnt = strString.Count-1; cnt >= 0; cnt --){
				cmb.Items.Add(strString[cnt].ToString());
			}
		}

		/// <summary>
		/// i is an index into the ComboBox filled above, whose reversed order this undoes: with
		/// three periods, index 1 maps to list index 2. Characters 0-3, 5-6 and 8-9 are joined into
		/// a yyyymmdd integer.
		/// </summary>
		public int intFrom(int i){
			string strf = (string)FromDate[strString.Count - i];
			return int.Parse(strf.Substring(0,4) + strf.Substring(5,2) + strf.Substring(8,2));
		}
		public int intTo(int i){
			string strf = (string)ToDate[strString.Count - i];
			return int.Parse(strf.Substring(0,4) + strf.Substring(5,2) + strf.Substring(8,2));
		}
	}
	public class StrLenComparer : IComparer{
		/// <summary>
		/// Compares while ignoring the first character; any exception, such as a non-string
		/// argument, counts as equal.
		/// </summary>
		public int Compare(object x, object y){
			try{
				string a = (string)x;
				string b = (string)y;
				return a.Substring(1).CompareTo(b.Substring(1));
			} catch {return 0;}
		}
	}
}
