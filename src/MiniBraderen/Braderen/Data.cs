/*
 * Keeps text records grouped by month in a shared list of monmon entries. Each record is a
 * one-character flag, then a 14-digit yyyyMMddHHmmss stamp, then the data text. Every lookup,
 * update and delete goes through getInt, which normalizes the stamp and finds the month and record
 * positions. Writes set the month's states to 2, and months created here are also collected in
 * newList.
 */
using System;
using System.Collections;

namespace Braderen
{
	//
	// 月ごとのデータを操作する
	//
	public class Data
	{
		/// <summary>
		/// This is the caller's list, not a copy, so months added by setData appear in it directly.
		/// </summary>
		private ArrayList mainList;
		private ArrayList newList = new ArrayList();

		public Data(ArrayList ary)
		{
			mainList = ary;
			newList.Clear();
		}

		public ArrayList getNew()
		{
			return newList;
		}

		public string getData(string inDt)
		{
			int monIdx;
			int idx = getInt(ref inDt, out monIdx);
			if (idx == -1) return null;
			monmon ym = (monmon)mainList[monIdx];
			string str = (string)ym.ary[idx];
			// Skips the flag and the 14-digit stamp and returns only the data text.
			return str.Substring(15);
		}

		public ArrayList getList(string filter)
		{
			ArrayList ret = new ArrayList();
			for (int i = 0; i < mainList.Count; i++)
			{
				monmon ym = (monmon)mainList[i];
				for (int j = 0; j < ym.ary.Count; j++)
				{
					string str = (string)ym.ary[j];
					if (filter.Length == 0 || str.IndexOf(filter) >= 0)
					{
						// Drops only the flag, so each entry starts with its stamp; the filter
						// itself is matched against the whole string, flag included.
						ret.Add(str.Substring(1));
					}
				}
			}
			return ret;
		}

		public void Delete(string inDt)
		{
			int monIdx;
			int idx = getInt(ref inDt, out monIdx);
			if (idx != -1)
			{
				monmon ym = (monmon)mainList[monIdx];
				ym.ary.Remove(ym.ary[idx]);
				ym.states = 2;
			}
		}

		public void setData(string str, string str1, string ch, string hee)
		{
			int point = 0;
			try
			{
				// A non-numeric or empty hee leaves point at 0, so the record is stored without a
				// prefix.
				point = int.Parse(hee);
			}
			catch
			{
			}
			string space = "      ";
			if (point != 0)
			{
				if (ch == "0") ch = "2";
				if (ch == "1") ch = "3";
				// Example: hee "5" with flag "0" stores flag "2" and data "05" plus four spaces
				// plus str1.
				setData(str, point.ToString("00") + space.Substring(2) + str1, ch);
				return;
			}
			setData(str, str1, ch);
		}

		public void setData(string inDt, string data, string ch)
		{
			int monIdx;
			int idx = getInt(ref inDt, out monIdx);
			monmon ym = null;
			if (monIdx == -1)
			{
				ym = new monmon(inDt);
				ym.ary = new ArrayList();
				ym.states = 2;
				mainList.Add(ym);
				newList.Add(ym);
			}
			else
			{
				ym = (monmon)mainList[monIdx];
				ym.states = 2;
			}
			if (idx == -1)
			{
				// A new record goes to the front of the month's list; inDt is already the
				// normalized 14-digit stamp from getInt.
				ym.ary.Insert(0, ch + inDt + data);
				return;
			}
			ym.ary[idx] = ch + inDt + data;
		}

		public void setData(string inDt, string data)
		{
			int monIdx;
			int idx = getInt(ref inDt, out monIdx);
			monmon ym = null;
			if (monIdx == -1)
			{
				ym = new monmon(inDt);
				ym.ary = new ArrayList();
				ym.states = 2;
				mainList.Add(ym);
				newList.Add(ym);
			}
			else
			{
				ym = (monmon)mainList[monIdx];
				ym.states = 2;
			}
			if (idx == -1)
			{
				ym.ary.Insert(0, "0" + inDt + data);
				return;
			}
			ym.ary[idx] = "0" + inDt + data;
		}

		// 「yyyy/MM/dd HH:mm:ss」を「yyyyMMddHHmmss」にして位置を探す
		private int getInt(ref string inDt, out int retJ)
		{
			retJ = -1;
			if (inDt.Length == 19)
			{
				inDt = inDt.Substring(0, 4) + inDt.Substring(5, 2) + inDt.Substring(8, 2)
					+ inDt.Substring(11, 2) + inDt.Substring(14, 2) + inDt.Substring(17, 2);
			}
			for (int i = 0; i < mainList.Count; i++)
			{
				monmon ym = (monmon)mainList[i];
				if (ym.name == inDt.Substring(0, 6))
				{
					retJ = i;
					for (int j = 0; j < ym.ary.Count; j++)
					{
						string str = (string)ym.ary[j];
						// A record matches only when the stamp starts right after the
						// one-character flag.
						if (str.IndexOf(inDt) == 1) return j;
					}
					break;
				}
			}
			return -1;
		}
	}
}
