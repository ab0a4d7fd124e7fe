/*
 * Keeps one monmon per ".dat" file in the data folder, loads a window of months into a Data
 * instance for reading and editing, and writes every month back on end(). setMonth must run before
 * getData, delete, setData or getList, because those use dda, which only setMonth creates. Each
 * later setMonth first moves the months Data reports as new into DataList, so end() writes them
 * too.
 */
using System;
using System.Collections; 

namespace Braderen
{
	//
	// フォルダーからデータリストを作成してコントロールする
	//
	// 管理フォルダー「data」
	// データ    「区分 + yyyyMMddHHmmss + 内容」
	// ファイル名 ="yyyyMM.dat"
	public class clsData
	{
		public string pawd = null;
		public string getPassword()
		{
			return pawd;
		}
		public void SetPassword(string str)
		{
			// Each month is read before pawd is replaced and is marked states 2, so end(), which
			// writes every month with pawd, writes them under the new password.
			for (int i = 0; i < DataList.Count; i++)
			{
				monmon ymdb = (monmon)DataList[i];
				ymdb.read(strDir);
				ymdb.states = 2; 
			}
			pawd = str;
		}

		private ArrayList DataList = new ArrayList();
		string strDir = util.GetAppPath("data");

		private Data dda;
		private clsLink clsL = new clsLink();

		public clsData()
		{
			ArrayList ary = util.GetFileList(strDir);
			for (int i = 0; i < ary.Count; i++)
			{
				string str = (string)ary[i];
				if (!str.EndsWith(".dat")) continue;
				monmon ym = new monmon(str);
				// The password comes from the first month file whose getPassword returns non-null;
				// later files are not asked.
				if (pawd == null)
				{
					this.pawd = ym.getPassword(strDir);
				}
				DataList.Add(ym);
			}
		}
		public void setMonth(string str, int cnt)
		{
			setMonth();
			// A cnt of 0 gives null, which IsContain treats as a match, so every month is loaded.
			string[] s = getDates(str, cnt);
			ArrayList ary = new ArrayList();
			for (int i = 0; i < DataList.Count; i++)
			{
				monmon ym = (monmon)DataList[i];
				if (IsContain(ym.name, s))
				{
					ym.read(strDir);
					ary.Add(ym);
				}
			}
			dda = new Data(ary);
		}
		private void setMonth()
		{
			if (dda != null)
			{
				ArrayList ary = dda.getNew();
				for (int j = 0; j < ary.Count; j++)
				{
					DataList.Add(ary[j]);
				}
			}
		}
		public void end()
		{
			this.setMonth();
			for (int i = 0; i < DataList.Count; i++)
			{
				monmon ym = (monmon)DataList[i];
				ym.write(strDir, pawd);
			}
		}
		public string getData(string str)
		{
			return dda.getData(str);
		}
		public void delete(string str)
		{
			dda.Delete(str);
		}
		public void setData(string str, string str1, string str2)
		{
			dda.setData(str, str1, "0", str2);
		}
		public ArrayList getList(string str)
		{
			return dda.getList(str);
		}

		public ArrayList getList2(string str)
		{
			int i = int.Parse(str);
			// YYYYMM00
			i /= 100;
			int to = getNextMon(i, 1);
			int from = getNextMon(i, -1);
			string strTo = to.ToString();
			string strFrom = from.ToString();
			ArrayList ptc = new ArrayList();
			for (int j = 0; j < this.DataList.Count; j++)
			{
				monmon ym = (monmon)DataList[j];
				// Only the months before and after are gathered, not the month itself, and a month
				// whose arywk is already set adds nothing.
				if (ym.name == strFrom || ym.name == strTo)
				{
					if (ym.arywk == null)
					{
						ym.read2(strDir);
						if (ym.arywk != null)
						{
							for (int k = 0; k < ym.arywk.Count; k++)
							{
								ptc.Add(ym.arywk[k]);
							}
						}
					}
				}
			}
			return ptc;
		}
		private int getNextMon(int from, int ad)
		{
			int i = from + ad;
			// Steps over the year edge: YYYY01 minus 1 gives YYYY00, which becomes the previous
			// year's 12, and YYYY12 plus 1 gives YYYY13, which becomes the next year's 01.
			if (i % 100 == 0) i -= (100 - 12);
			else if (i % 100 == 13) i += (100 - 12);
			return i;
		}

		private bool IsContain(string str1, string[] str2)
		{
			if (str2 == null) return true;
			for (int i = 0; i < str2.Length; i++)
			{
				if (str1 == str2[i]) return true;
			}
			return false; 
		}
		private string[] getDates(string now, int cnt)
		{
			if (cnt == 0) return null;
			string[] s = new string[cnt];
			int i = int.Parse(now);
			for (int j = 0; j < cnt; j++)
			{
				s[j] = i.ToString();
				i--;
				// Counts months backwards: YYYY02 with cnt 3 gives YYYY02, YYYY01, and then YYYY00
				// minus 88, which is the previous year's 12.
				if (i % 100 == 0) i-=88;
			}
			return s;
		}
	}
}
