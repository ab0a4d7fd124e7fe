/*
 * Keeps named rank lists. Each name has a 6-digit key, and that key's file in the rank folder
 * holds an ordered list of dates with slashes removed. rank.dt indexes the names and read loads
 * it. Lists are loaded into hsdata on first use, edits mark their key in hssave, and end writes
 * the index and the marked lists. getRank and getRankList remember the list they touched, which
 * delete, setRank and chgRank then act on.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace BraderenViewer
{
	/// <summary>
	/// clsRank の概要の説明です。
	/// </summary>
	public class clsRank
	{
		private clsIni clsI;
		private bool saveR;
		private int max;
		/// <summary>
		/// List where getRank last found the date; setRank and delete(string) remove the date from
		/// it.
		/// </summary>
		private string beforeXX;
		/// <summary>
		/// List last returned by getRankList, which chgRank reorders.
		/// </summary>
		private string beforeList;

		/// <summary>
		/// Names in rank.dt order; each index matches the same index in fileR.
		/// </summary>
		public ArrayList valueR = new ArrayList();
		/// <summary>
		/// Lines of a 6-digit key, four more characters, then the name.
		/// </summary>
		private ArrayList	fileR	 = new ArrayList();
		private string pawd = "";
		private Hashtable hsdata = new Hashtable();
		private Hashtable hssave = new Hashtable();

		public clsRank(clsIni c)
		{
			clsI = c;
		}
		public void setpass(string pass){
			pawd = pass;
		}
		public void chgpass(string newpass,string oldpass){
			//読み込み
			this.read(oldpass);
			foreach(string str in fileR){
				string file = str.Substring(0,6);
				if(!hsdata.Contains(file))
					hsdata.Add(file,readfile(file));
				hssave[file] = 1;
			}
			pawd = newpass;
			saveR = true;
			this.end();
			//消す
			fileR.Clear();
			valueR.Clear();
			hsdata.Clear();
		}

		public int getRank(string dt,string newstr,ref string ret){
			if(newstr.Length == 0){
				ret = "";
				return 1;
			}
			util.delSlash(ref dt);
			if(!hsdata.Contains(newstr))
				hsdata.Add(newstr,readfile(newstr));
			for(int x = 0;x <fileR.Count;x++){
				if(((string)fileR[x]).StartsWith(newstr)){
					ret = ((string)fileR[x]).Substring(10);
					break;
				}
			}

			ArrayList crnt = (ArrayList)hsdata[newstr];
			if(crnt.Contains(dt)){
				beforeXX = newstr;
				// Ranks are 1-based; an absent date gets Count + 1, one past the end.
				return crnt.IndexOf(dt) + 1;
			} else {
				beforeXX = null;
				return crnt.Count + 1;
			}
		}

		public ArrayList getRankList(string text){
			if(valueR.Contains(text)){
				string str = ((string)fileR[valueR.IndexOf(text)]).Substring(0,6);
				if(!hsdata.Contains(str))
					hsdata.Add(str,readfile(str));
				ArrayList out1 = new ArrayList();
				ArrayList crnt = (ArrayList)hsdata[str];
				for(int x = 0;x < crnt.Count;x++){
					// Duplicates are dropped, keeping first positions, which lets chgRank move an
					// item by value.
					if(!out1.Contains(crnt[x]))
						out1.Add(crnt[x]);
				}
				hsdata[str] = out1;
				beforeList = str;
				return out1;
			}
			return null;
		}

		public int chgRank(int crnt,int pls){
			int newhai = crnt + pls;
			ArrayList ary = (ArrayList)hsdata[beforeList];
			// Returns -1 if the move leaves the list, e.g. index 0 moved by -1.
			if(newhai < 0 || newhai >= ary.Count){
				return -1;
			}
			object dt = ary[crnt];
			ary.Remove(dt);
			ary.Insert(newhai,dt);
			hsdata[beforeList] = ary;
			hssave[beforeList] = 1;
			return newhai;
		}

		public void delete(string dt){
			if(beforeXX != null && hsdata.ContainsKey(beforeXX)){
				util.delSlash(ref dt);
				ArrayList ary = (ArrayList)hsdata[beforeXX];
				if(ary.Contains(dt)){
					ary.Remove(dt);
					hssave[beforeXX] = 1;
				}
			}
		}
		public void delete(string text,string dt){
			if(valueR.Contains(text)){
				string str = ((string)fileR[valueR.IndexOf(text)]).Substring(0,6);
				if(str != null && hsdata.ContainsKey(str)){
					util.delSlash(ref dt);
					ArrayList ary = (ArrayList)hsdata[str];
					if(ary.Contains(dt)){
						ary.Remove(dt);
						hssave[str] = 1;
					}
				}
			}
		}
		public void deleteFile(string text){
			if(valueR.Contains(text)){
				int have = valueR.IndexOf(text);
				fileR.RemoveAt(have);
				valueR.RemoveAt(have);
				saveR = true;
			}
		}

		public string setRank(string dt,int newint,string text){
			util.delSlash(ref dt);
			// A 1-based rank becomes an index clamped to 0; past the end it appends, e.g. rank 5
			// on two dates adds at index 2.
			newint--;
			if(newint < 0)
				newint = 0;
			ArrayList ary;
			//前回のを削除
			if(beforeXX != null && hsdata.ContainsKey(beforeXX)){
				ary = (ArrayList)hsdata[beforeXX];
				if(ary.Contains(dt)){
					ary.Remove(dt);
				}
				hssave[beforeXX] = 1;
			}
			if(text == null || text.Trim().Length == 0)
				return "";

			//末尾に追加
			if(valueR.Contains(text)){
				string str = ((string)fileR[valueR.IndexOf(text)]).Substring(0,6);
				hssave[str] = 1;
				if(!hsdata.Contains(str))
					hsdata.Add(str,readfile(str));
				ary = (ArrayList)hsdata[str];
				if(ary.Count > newint)
					ary.Insert(newint,dt);
				else
					ary.Add(dt);
				return str;
			} else {
				max ++;
				// A new name takes the key after max, e.g. max 7 gives "000008".
				fileR.Add(max.ToString("000000") + "0000" + text);
				valueR.Add(text);
				ArrayList newar = new ArrayList();
				newar.Add(dt);
				hsdata[max.ToString("000000")] = newar;
				hssave[max.ToString("000000")] = 1;
				saveR = true;
				return max.ToString("000000");
			}
		}
		public ArrayList readfile(string str){
			ArrayList list = clsFile.read(Path.Combine(util.GetAppPath("rank"), str + ".dt"),ref pawd);
			if(list == null)
				return new ArrayList();
			return list;
		}
		public void end()
		{
			//内容保存
			if(saveR){
				clsFile.Write(Path.Combine(util.GetAppPath("rank"), "rank.dt"),pawd,fileR,false);
				saveR = false;
			}
			//ファイル保存
			foreach(string str in hsdata.Keys){
				// Only lists marked in hssave are written, and marks persist.
				if(hssave.ContainsKey(str)){
					clsFile.Write(Path.Combine(util.GetAppPath("rank"), str + ".dt"),pawd,(ArrayList)hsdata[str],false);
				}
			}
		}
		/// <summary>
		/// 連番訳ファイル
		/// 中に連番100000とかあるファイルを解読
		/// </summary>
		public void read(string inp)
		{
			if(fileR != null)
				fileR.Clear();
			fileR = clsFile.read(Path.Combine(util.GetAppPath("rank"), "rank.dt"),ref pawd);

			//ダメなら作り直し
			if(fileR == null){
				fileR = new ArrayList();
				pawd  = inp;
				return;
			}
			// Names are indexed only when pawd, as updated by clsFile.read, equals inp.
			if(!pawd.Equals(inp)){
				fileR.Clear();
				pawd = inp;
				return;
			}

			for(int x=0;x < fileR.Count;x++){
				valueR.Add(((string)fileR[x]).Substring(10));
				// max ends as the highest key, which setRank uses to number new names.
				int over = int.Parse(((string)fileR[x]).Substring(0,6));
				if(max < over)
					max = over;
			}
		}
	}
}
