/*
 * Stores links between two timestamp keys, each with a text, in three parallel lists where one
 * index is one link. The links are loaded from and saved to link.ln in the data folder. read must
 * come before end, because end writes with the password that only read sets. isAri fills i_ary
 * with matching indexes, which getStr then reads.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Braderen
{
	/// <summary>
	/// clsLink の概要の説明です。
	/// </summary>
	public class clsLink
	{
		private ArrayList FromDate, ToDate, i_ary;
		private ArrayList strString; 
		private string pawd;

		public clsLink()
		{
			strString = new ArrayList();
			FromDate = new ArrayList();
			ToDate = new ArrayList();
			i_ary = new ArrayList();
		}

		public bool isAri(string str)
		{
			i_ary.Clear();
			for (int i = 0; i < FromDate.Count; i++)
			{
				// An index is added once per matching side, so a link whose two ends both equal
				// str appears twice.
				if (str.Equals(FromDate[i])) i_ary.Add(i);
			}
			for (int i = 0; i < ToDate.Count; i++)
			{
				if (str.Equals(ToDate[i])) i_ary.Add(i);
			}
			return i_ary.Count > 0;
		}

		public void delete(string str1)
		{
			for (int i = 0; i < FromDate.Count; i++)
			{
				if (str1.Equals(FromDate[i]) || str1.Equals(ToDate[i]))
				{
					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					// Stepping back after a removal keeps the next link, now shifted to index i,
					// from being skipped.
					i--;
				}
			}
		}

		public void delete(string str1, string str2)
		{
			for (int i = 0; i < FromDate.Count; i++)
			{
				if ((str1.Equals(FromDate[i]) && str2.Equals(ToDate[i])) || (str2.Equals(FromDate[i]) && str1.Equals(ToDate[i])))
				{
					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					i--;
				}
			}
		}

		public void AddData(string str1, string str2, string str3)
		{
			for (int i = 0; i < FromDate.Count; i++)
			{
				// Unlike getData and the two-key delete, the match here is directional, so a pair
				// given in reverse order is appended as a new link.
				if (str1.Equals(FromDate[i]) && str2.Equals(ToDate[i]))
				{
					// Inserting after i and then removing i replaces the text in place.
					strString.Insert(i + 1, str3);
					strString.RemoveAt(i);
					return;
				}
			}
			FromDate.Add(str1);
			ToDate.Add(str2);
			strString.Add(str3);
		}

		public string[] getStr(string str)
		{
			this.isAri(str);
			string[] ret = new string[i_ary.Count];
			for (int i = 0; i < i_ary.Count; i++)
			{
				if (str.Equals(FromDate[(int)i_ary[i]])) {
					ret[i] = ToDate[(int)i_ary[i]].ToString();
				}
				else
				{
					ret[i] = FromDate[(int)i_ary[i]].ToString();
				}
			}
			return ret;
		}

		public string getData(string str1, string str2)
		{
			for (int i = 0; i < FromDate.Count; i++)
			{
				if ((str1.Equals(FromDate[i]) && str2.Equals(ToDate[i])) || (str2.Equals(FromDate[i]) && str1.Equals(ToDate[i])))
				{
					return strString[i].ToString();
				}
			}
			return "";
		}

		public int isMessege()
		{
			// Returns the first link with non-empty text whose ToDate, parsed in the 19-character
			// format the file uses, is earlier than now. ParseExact throws if a ToDate has another
			// form.
			DateTime now = DateTime.Now;
			for (int i = 0; i < FromDate.Count; i++)
			{
				// メッセージがリンクを見たかどうか
				if (strString[i].ToString().Length > 0 &&
					now > DateTime.ParseExact(ToDate[i].ToString(), "yyyy/MM/dd HH:mm:ss", null)) 
				{
					return i; 
				}
			}
			return -1;
		}

		// 引用用文字列を取得する
		public string getDelString(int i)
		{
			// リンク除去
			string str = strString[i].ToString();
			strString.Insert(i + 1, "");
			strString.RemoveAt(i);
			// For text "a\r\nb" and FromDate F the result is "> a\r\n> b\r\n> \r\n> F", and the
			// link's own text is left empty.
			str = "> " + str + "\r\n\r\n" + FromDate[i];
			str = Regex.Replace(str, "\r\n", "\r\n> ");
			return str;
		}
		public void setLink(int i, string str)
		{
			ToDate.Insert(i + 1, str);
			ToDate.RemoveAt(i);
		}
		public void read(string inp)
		{
			ArrayList work = clsFile.read(System.IO.Path.Combine(util.GetAppPath("data"), "link.ln"), out pawd);
			if (work == null)
			{
				pawd = inp;
				return;
			}

			for (int i = 0; i < work.Count; i++)
			{
				string str = work[i].ToString();
				// Each record holds FromDate in characters 0-18, ToDate in 19-37 and the text from
				// 38 on, which is the layout end() writes.
				this.strString.Add(str.Substring(38));
				this.FromDate.Add(str.Substring(0, 19));
				this.ToDate.Add(str.Substring(19, 19));
			}
			// The caller's password replaces the one returned by the file, and it is the one end()
			// writes with.
			pawd = inp;
		}
		public void end()
		{
			ArrayList ary = new ArrayList();
			for (int i = 0; i < FromDate.Count; i++)
			{
				string str = FromDate[i].ToString() + ToDate[i].ToString() + strString[i].ToString();
				ary.Add(str);
			}
			clsFile.Write(System.IO.Path.Combine(util.GetAppPath("data"), "link.ln"), pawd, ary);
		}
	}
}
