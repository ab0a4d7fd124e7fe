/*
 * Keeps a password-protected list of periods, each a 10-character From and To date string with a
 * text, in three parallel ArrayLists, plus per-year message tables keyed by From+To. read and end
 * load and write the period list in data/period.ln; each year's messages, named by the first four
 * characters of From, live in data/<year>.ln and are cached in htBoss by readH on first need.
 * AddData and the delete methods change a row and at once rewrite that year's message file, while
 * the period list itself is written only by end. chgpass re-keys period.ln and every
 * four-character .ln file except link.ln.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace Braderen
{
	public class clsPeriod
	{
		/// <summary>
		/// Maps a 4-character year to a Hashtable from From+To to that period's message.
		/// </summary>
		private Hashtable htBoss=null;
		private ArrayList FromDate=null;
		private ArrayList ToDate=null;
		private ArrayList strString=null;
		private string pawd=null;
		
		public clsPeriod()
		{
			htBoss=new Hashtable();
			strString=new ArrayList();
			FromDate=new ArrayList();
			ToDate=new ArrayList();
			
		}
		
		public void delete(int i)
		{
			// The year's messages are loaded first, so the rewrite keeps the other periods' ones.
			if(htBoss[((string)FromDate[i]).Substring(0,4)]==null)
				htBoss[((string)FromDate[i]).Substring(0,4)]=readH(((string)FromDate[i]).Substring(0,4),pawd);
			Hashtable htBoss2=(Hashtable)htBoss[((string)FromDate[i]).Substring(0,4)];
			if(htBoss2!=null&&htBoss2.ContainsKey(FromDate[i].ToString()+ToDate[i].ToString()))
			{
				htBoss2.Remove(FromDate[i].ToString()+ToDate[i].ToString());
			}
			// save runs while row i still exists, since its argument is taken from FromDate[i];
			// period.ln is not written here.
			save(FromDate[i].ToString(),null);	
			FromDate.RemoveAt(i);
			ToDate.RemoveAt(i);
			strString.RemoveAt(i);
		}
		public void delete(string str1,string str2)
		{
			for(int i=0;i<FromDate.Count;i++)
			{
				if((str1.Equals(FromDate[i])&&str2.Equals(ToDate[i]))||(str2.Equals(FromDate[i])&&str1.Equals(ToDate[i])))
				{
					// The year's messages are loaded first, so the rewrite keeps the other periods' ones.
					if(htBoss[((string)FromDate[i]).Substring(0,4)]==null)
						htBoss[((string)FromDate[i]).Substring(0,4)]=readH(((string)FromDate[i]).Substring(0,4),pawd);
					Hashtable htBoss2=(Hashtable)htBoss[((string)FromDate[i]).Substring(0,4)];
					if(htBoss2!=null&&htBoss2.ContainsKey(FromDate[i].ToString()+ToDate[i].ToString()))
					{
						htBoss2.Remove(FromDate[i].ToString()+ToDate[i].ToString());
					}
					save(FromDate[i].ToString(),null);	
					FromDate.RemoveAt(i);
					ToDate.RemoveAt(i);
					strString.RemoveAt(i);
					i--;
				}
			
			}
		}
		
		public void AddData(string str1,string str2,string str3,string str4)
		{
			// A row needs a non-empty From, To and text, while the message str4 may be empty; a
			// duplicate period is appended, and it shares the From+To message key with the
			// existing row.
			if(!(str1.Length!=0&&str2.Length!=0))
				return;
			if(str3.Length==0)
				return;
			FromDate.Add(str1);
			ToDate.Add(str2);
			strString.Add(str3);

			Hashtable htBoss2=(Hashtable)htBoss[str1.Substring(0,4)];
			if(htBoss2==null)
				htBoss[str1.Substring(0,4)]=readH(str1.Substring(0,4),pawd);
			((Hashtable)htBoss[str1.Substring(0,4)])[str1+str2]=str4;
			save(str1,null);
			
		}
		
		public string getMessage(string str1,string str2)
		{
			Hashtable htBoss2=(Hashtable)htBoss[str1.Substring(0,4)];
			if(htBoss2==null)
			{
				// A year table read here is not stored in htBoss, so it is read from file again on
				// each call until another method caches it.
				htBoss2=readH(str1.Substring(0,4),pawd);

			}
			if(htBoss2.ContainsKey(str1+str2))
				return htBoss2[str1+str2].ToString();
			return ""; 							
		}
		
		public string getData(string str1)
		{
			string ret="";
			for(int i=0;i<FromDate.Count;i++)
			{
				// An inclusive range test by string comparison, which follows date order only
				// while all dates share one fixed-width form with the year first; every matching
				// text is joined with CRLF, and an empty string means none.
				if(str1.CompareTo(FromDate[i])>=0&&str1.CompareTo(ToDate[i])<=0)
				{
					if(ret.Length==0)
					{
						ret=(string)strString[i];
					}
					else
					{
						ret=ret+"\r\n"+(string)strString[i];
					}
				}
			}
			return ret;
		}
		
		public string[] getStr(int i)
		{
			string[] ret=new string[3];
			ret[0]=FromDate[i].ToString();
			ret[1]=ToDate[i].ToString();
			ret[2]=strString[i].ToString();
			return ret;
		}
		
		
		public void read(string inp)
		{
			strString.Clear();
			FromDate.Clear();
			ToDate.Clear();

			ArrayList aryList=clsFile.read(Path.Combine(util.GetAppPath("data"),"period.ln"),ref pawd);
			
			if(aryList==null)
			{
				pawd=inp;
				return;
			}
			
			// pawd is filled by clsFile.read; a mismatch with inp leaves the list empty.
			if(pawd!=inp)
			{
				pawd=inp;
				return ;
			}

			
			for(int i=0;i<aryList.Count;i++)
			{
				string buf=aryList[i].ToString();
				// Each record holds From in characters 0-9, To in 10-19 and the text from 20 on.
				strString.Add(buf.Substring(20));
				FromDate.Add(buf.Substring(0,10));
				ToDate.Add(buf.Substring(10,10));
			}
			pawd=inp;
		}
		
		public void save(string str,Hashtable lht2)
		{
			ArrayList aryList=new ArrayList();
			Hashtable htGetD=(Hashtable)htBoss[str.Substring(0,4)];
			if(lht2!=null)
			{
				// A table passed in overrides the cache, which lets chgpass write back a year file
				// that was read with the old password.
				htGetD=lht2;
			}
			if(htGetD!=null)
			{
				foreach(System.Collections.DictionaryEntry entry in htGetD)
				{
					aryList.Add(entry.Key);
					aryList.Add(entry.Value);
				}
			}
		 
			// Keys and values are written as alternating lines, the layout that readH reads back
			// in pairs.
			clsFile.Write(Path.Combine(util.GetAppPath("data"),str.Substring(0,4)+".ln"),pawd,aryList,false);
		}
		
		public Hashtable readH(string str,string pw)
		{
			Hashtable htBoss=new Hashtable();
			ArrayList aryList=clsFile.read(Path.Combine(util.GetAppPath("data"),str+".ln"),ref pw);
			
			if(aryList!=null)
			{
				for(int i=0;i<aryList.Count;i+=2)
				{
					// Reads the lines in pairs: the even line is the From+To key, the next line
					// its message.
					htBoss[aryList[i]]=aryList[i+1];
				}
			}
			return htBoss;
		}
		
		public void chgpass(string newpass,string oldpass)
		{
			read(oldpass);
			pawd=newpass;
			end();
			ArrayList dirFileList=util.GetFileList(util.GetAppPath("data"));
			for(int i=0;i<dirFileList.Count;i++)
			{
				string file=(string)dirFileList[i];
				if(file.EndsWith(".ln"))
				{
					string buf=Path.GetFileNameWithoutExtension(file);
					// Only four-character names are year files; "link" also has four characters
					// but holds clsLink's data, so it is skipped.
					if(buf.Length==4&&!buf.Equals("link"))
					{
						chgpass(buf,newpass,oldpass);
					}
				}
			}
			
			
		}
		
		public void chgpass(string file,string newpass,string oldpass)
		{
			// Reads the table with oldpass and writes it back under newpass; pawd stays newpass
			// afterwards.
			Hashtable Ht2=readH(file,oldpass);
			pawd=newpass;
			save(file,Ht2);
		}
		
		public void end()
		{
			ArrayList aryList=new ArrayList();
			for(int i=0;i<FromDate.Count;i++)
			{
				String buf=FromDate[i].ToString()+ToDate[i].ToString()+strString[i].ToString();
				aryList.Add(buf);
			}
			// Records start with fixed-width From and then To, so sorting the lines orders the
			// file by From, then To; the in-memory order changes only on the next read.
			aryList.Sort();
			clsFile.Write(Path.Combine(util.GetAppPath("data"),"period.ln"),pawd,aryList,true);
		}
		
		public void setClsPList(ListView listView1)
		{
			listView1.BeginUpdate();	
			ListViewItem[] l=new ListViewItem[FromDate.Count];
			for(int i=0;i<FromDate.Count;i++)
			{
				// The first column holds the row index, so a selected item maps back to getStr or
				// delete(int); column 1 (From) is then sorted in descending order.
				l[i]=new ListViewItem(i.ToString());
				l[i].SubItems.Add((string)FromDate[i]);
				l[i].SubItems.Add((string)ToDate[i]);
				l[i].SubItems.Add((string)strString[i]);
			}
			listView1.Items.Clear();
			if(FromDate.Count>0)
			{
				listView1.Items.AddRange(l);
			}
			listView1.EndUpdate();
			listView1.ListViewItemSorter=new ListViewItemComparer(1);
			listView1.Sort();			
		}
		
		public void setClsPList(ComboBox cmb)
		{
			cmb.Items.Clear();
			// The blank item takes index 0, so combo index k (k ≥ 1) stands for row Count-k, which
			// is the mapping intFrom and intTo use.
			cmb.Items.Add("");
			// Adds entries in reverse, down to index 0, after a leading blank item.
			for(int i=strString.Count-1;i>=0;i--)
			{
				cmb.Items.Add((string)strString[i]);
			}
			
			
			
		}
		public int intFrom(int i)
		{
			// i is a combo index, so with 3 rows i=1 reads row 2; characters 0-3, 5-6 and 8-9 are
			// joined, turning a yyyy/MM/dd-style string into the number yyyyMMdd.
			string buf=(string)FromDate[strString.Count-i];
			return int.Parse(buf.Substring(0,4)+buf.Substring(5,2)+buf.Substring(8,2));
		}
		public int intTo(int i)
		{
			// Same index mapping and number form as intFrom, for the To date.
			string buf=(string)ToDate[strString.Count-i];
			return int.Parse(buf.Substring(0,4)+buf.Substring(5,2)+buf.Substring(8,2));
		}
		
	}
	
}
