/*
 * Keeps links, each a pair of 19-character keys (FromDate, ToDate) with a text, in three parallel
 * ArrayLists that every method keeps at the same length and index. read loads the rows from
 * data/link.ln through clsFile under a password, end writes them back, and chgpass chains the two
 * to re-key the file. isAri stores matching row indices in i_ary, which getStr reads right after.
 * isMessege and getDelString work as a pair: the first finds a row whose text is set and whose
 * ToDate time has passed, the second returns that text quoted and blanks it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace Braderen
{
	public class clsLink
	{
		private ArrayList FromDate=null;
		private ArrayList ToDate=null;
		/// <summary>
		/// Indices of the rows found by the last isAri call; they hold only until the next call.
		/// </summary>
		private ArrayList i_ary=null;
		private ArrayList strString=null;
		/// <summary>
		/// Password given to clsFile on read and write; read ends by setting it to the caller's
		/// value on every path.
		/// </summary>
		private string pawd=null;
		
		public clsLink()
		{
			strString=new ArrayList();
			FromDate=new ArrayList();
			ToDate=new ArrayList();
			i_ary=new ArrayList();
		}
		public bool isAri(string str)
		{			
			// A row whose two ends both equal str is added twice, once per loop, so getStr then
			// lists that key twice.
			i_ary.Clear();
			for(int i=0;i<FromDate.Count;i++)
			{
				if(str.Equals(FromDate[i]))
				{
					i_ary.Add(i);
				}	
			}
			for(int i=0;i<ToDate.Count;i++)
			{
				if(str.Equals(ToDate[i]))
				{
					i_ary.Add(i);
				}
			}
			return (i_ary.Count>0);
		}
		public void delete(string str1)
		{
			// Removes every row that has str1 at either end, removing the same index from all
			// three lists so they stay aligned.
			for(int i=0;i<FromDate.Count;i++)
			{
				if((str1.Equals(FromDate[i]))||(str1.Equals(ToDate[i])))
				{
					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					i--;
				}
			}
		}
		public void change(string str1,string chg)
		{
			// Renames key str1 to chg at whichever end it appears, in every row; the texts are
			// left unchanged.
			for(int i=0;i<FromDate.Count;i++)
			{
				if((str1.Equals(FromDate[i])))
				{
					FromDate[i]=chg;
				}
				if((str1.Equals(ToDate[i])))
				{
					ToDate[i]=chg;
				}
			}
		}
		public void delete(string str1,string str2)
		{
			for(int i=0;i<FromDate.Count;i++)
			{
				// Matches the pair in either direction; as in the one-argument delete, i is stepped
				// back after a removal, so every matching row goes.
				if((str1.Equals(FromDate[i])&&str2.Equals(ToDate[i]))||(str2.Equals(FromDate[i])&&str1.Equals(ToDate[i])))
				{
					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					i--;
				}
			}
		}
		public void AddData(string str1,string str2,string str3)
		{
			// Only the exact ordered pair (str1 as FromDate, str2 as ToDate) counts as existing;
			// the reversed pair is appended as a new row, although getData matches both orders.
			for(int i=0;i<FromDate.Count;i++)
			{
				if(str1.Equals(FromDate[i])&&str2.Equals(ToDate[i]))
				{
					// Inserting at i+1 and then removing index i puts str3 in slot i in place of
					// the old text.
					strString.Insert(i+1,str3);
					strString.RemoveAt(i);
					return ;
				}
			}
			FromDate.Add(str1);
			ToDate.Add(str2);
			strString.Add(str3);
		}
		
		public string[] getStr(string str)
		{
			// Fills i_ary; each found row yields its other end, e.g. for row (A,B), getStr(A)
			// gives B and getStr(B) gives A.
			isAri(str);
			string[] buf=new string[i_ary.Count];
			for(int i=0;i<i_ary.Count;i++)
			{
				if(str.Equals(FromDate[(int)i_ary[i]]))
				{
					buf[i]=ToDate[(int)i_ary[i]].ToString();	
				}
				else
				{
					buf[i]=FromDate[(int)i_ary[i]].ToString();	
				}
			}
			return buf;
		}
		public string getData(string str1,string str2)
		{
			for(int i=0;i<FromDate.Count;i++)
			{
				if((str1.Equals(FromDate[i])&&str2.Equals(ToDate[i]))||(str2.Equals(FromDate[i])&&str1.Equals(ToDate[i])))
				{
					return strString[i].ToString();	
				}
			}
			// An empty string means no row holds the pair in either order.
			return "";
		}
		public int isMessege()
		{
			DateTime today_date=DateTime.Now;
			for(int i=0;i<FromDate.Count;i++)
			{
				// ToDate is parsed in the form yyyy/MM/dd HH:mm:ss, so a ToDate in any other form
				// makes ParseExact throw; the first row with a text and a time before now is
				// returned, or -1 if none.
				if((strString[i].ToString().Length>0)&&(today_date>DateTime.ParseExact(ToDate[i].ToString(),"yyyy/MM/dd HH:mm:ss",null)))
				{
					return i;	
				}
			}
			return -1;
		}
		public string getDelString(int i)
		{
			string buf=strString[i].ToString();
			// Blanks the text in slot i, so isMessege no longer returns this row.
			strString.Insert(i+1,"");
			strString.RemoveAt(i);
			// E.g. text "a\r\nb" with FromDate F becomes "> a\r\n> b\r\n> \r\n> F": the Regex adds
			// "> " after every line break.
			buf="> "+buf+"\r\n\r\n"+FromDate[i];
			buf=Regex.Replace(buf,"\r\n","\r\n> ");
			
			return buf;
		}
		public void setLink(int i,string str)
		{
			// Replaces ToDate of row i by the same insert-then-remove step.
			ToDate.Insert(i+1,str);
			ToDate.RemoveAt(i);
		}
		
		public void read(string inp)
		{
			strString.Clear();
			FromDate.Clear();
			ToDate.Clear();
			i_ary.Clear();
			ArrayList aryList=clsFile.read(Path.Combine(util.GetAppPath("data"),"link.ln"),ref pawd);
			if(aryList==null)
			{
				pawd=inp;
				return;
			}
			// clsFile.read fills pawd by ref; if that value differs from inp the lists stay empty.
			if(!pawd.Equals(inp))
			{
				pawd=inp;
				return ;
			}
			for(int i=0;i<aryList.Count;i++)
			{
				string buf=aryList[i].ToString();
				// Each record holds FromDate in characters 0-18, ToDate in 19-37 and the text from
				// 38 on.
				strString.Add(buf.Substring(38));
				FromDate.Add(buf.Substring(0,19));
				ToDate.Add(buf.Substring(19,19));
			}
			pawd=inp;				
		}
		public void chgpass(string newpass,string oldpass)
		{
			// Loads the rows with oldpass, then end rewrites them under newpass.
			read(oldpass);
			pawd=newpass;
			end();
		}
		public void end()
		{
			ArrayList aryList=new ArrayList();
			for(int i=0;i<FromDate.Count;i++)
			{
				// Plain concatenation matches read's fixed offsets, so each key must be exactly 19
				// characters for the record to split back into the same parts.
				String buf=FromDate[i].ToString()+ToDate[i].ToString()+strString[i].ToString();
				aryList.Add(buf);
			}
			clsFile.Write(Path.Combine(util.GetAppPath("data"),"link.ln"),pawd,aryList,true);
		}
		
	}
}
