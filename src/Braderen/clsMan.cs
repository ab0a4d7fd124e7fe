/*
 * Manages a password-protected list of people, each with a name, a filter string, a group and a
 * memo, and drives a ListBox/TextBox pair that lists the names whose filter occurs in a given
 * text. Person records and group names live in profile.dt and group.dt; memos are stored per group
 * in a file named by the 6-digit group id and are loaded into aryMemo one group at a time, on
 * demand. add and delete change the in-memory lists and flag records, and save then writes the
 * changed files and reloads everything through load. init rebuilds the name and filter arrays
 * whenever the record list changes.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace Braderen
{
	public class clsMan
	{
		private string saveDir=util.GetAppPath("profile");
		private string pawd="";
		/// <summary>
		/// Person records: character 0 is a change flag ('0', '1' or '2'), characters 1-6 the group
		/// id, 7-14 the 8-digit person key, then the name, a tab and the filter; e.g. flag 0, group
		/// 000002 and key 00000001 give the prefix "000000200000001".
		/// </summary>
		public ArrayList ary_State_Key_filter_name=null;
		/// <summary>
		/// Group records: a 6-digit group id followed by the group name.
		/// </summary>
		public ArrayList ary_State_key_Group=null;
		private ArrayList aryName=null;
		private ArrayList aryGroup=null;
		private ArrayList aryMemo=null;
		private ArrayList aryImg=null;

		/// <summary>
		/// Group id plus person key of a record removed since the last save, or "-" for none; save
		/// leaves that key's memo out.
		/// </summary>
		private string deletekey="-";

		private ListBox listbox;
		private TextBox Textbox;
		private Form form;
		private clsImage clsImg=null;
		private clsIni clsI=null;
		
		/// <summary>
		/// names and filters match ary_State_Key_filter_name by index and are rebuilt by init.
		/// </summary>
		private string[] names;
		private string[] filters;

		public void show()
		{
			FrmCharacter frmCharacter=new FrmCharacter();
			frmCharacter.setClsM_I(this,clsImg,clsI);
			frmCharacter.Show();
		}
		
		public int getInt()
		{
			return ary_State_Key_filter_name.Count;
		}
		public string getkey(int cnt)
		{
			string buf=(string)ary_State_Key_filter_name[cnt];
			// Returns the 14-character group id plus person key, without the flag.
			return buf.Substring(1,14);
		}
		public string getname(int cnt)
		{
			return names[cnt];
		}
		public string getfilter(int cnt)
		{
			return filters[cnt];
		}
		public string[] getgroup()
		{
			string[] buf=new string[ary_State_key_Group.Count];
			for(int i=0;i<buf.Length;i++)
			{
				buf[i]=ary_State_key_Group[i].ToString().Substring(6);
			}
			return buf;
		}
		public void setlist(ref string instr)
		{
			listbox.Items.Clear();
			
			int i=0;
			foreach(string filter in filters)
			{
				// An empty filter is contained in any string, so a name with an empty filter is
				// always listed.
				if(instr.Contains(filter))
				{
					listbox.Items.Add(names[i]);
				}
				i++;
			}
		}
		public string getgroup(string cnt)
		{
			// Only the first 6 characters, the group id, are used, so a full 14-character key also
			// works as input.
			cnt=cnt.Substring(0,6);
			foreach(string buf in ary_State_key_Group)
			{
				if(buf.StartsWith(cnt)){
					return buf.Substring(6);
				}
			}
			return "-";
		}
		public string getMemo(string cnt)
		{
			// cnt is matched as a prefix of group id plus key; on a miss the group's memo file is
			// loaded and the search is repeated, giving "-" if it still fails.
			foreach(string buf in aryMemo)
			{
				if(buf.StartsWith(cnt)){
					return buf.Substring(14);
				}
			}
			loadMemo(cnt);
			foreach(string buf in aryMemo)
			{
				if(buf.StartsWith(cnt)){
					return buf.Substring(14);
				}
			}
			return "-";
		}

		public clsMan(Form fm,ListBox lb,TextBox tb,clsIni clsIn)
		{
			form=fm;
			clsI=clsIn;
			Textbox=tb;
			listbox=lb;
			// Clicking or typing in the list box copies the selected name's filter into the text
			// box.
			listbox.KeyPress += new KeyPressEventHandler(listBox_KeyPress);
			listbox.Click+=new EventHandler(listBox_Click);
			listbox.Items.Clear();
			
			ary_State_Key_filter_name=new ArrayList();
			ary_State_key_Group=new ArrayList();
			aryName=new ArrayList();
			aryMemo=new ArrayList();
			aryImg=new ArrayList();
			aryGroup=new ArrayList();
			clsImg=new clsImage(saveDir);
		}
		public void init()
		{
			names=new string[ary_State_Key_filter_name.Count];
			filters=new string[ary_State_Key_filter_name.Count];

			for(int i=0;i<ary_State_Key_filter_name.Count;i++)
			{
				string buf=(string)ary_State_Key_filter_name[i];
				// The text after the 15-character flag, group and key prefix is split at tabs: the
				// first part is the name, the second the filter.
				buf=buf.Substring(15);
				string[] bufs=buf.Split('\t');
				names[i]=bufs[0];
				filters[i]=bufs[1];
			}
		}
		private void listBox_Click(object sender,EventArgs e)
		{
			setText();
		}
		private void listBox_KeyPress( object sender, KeyPressEventArgs e )
		{
			setText();
		}
		
		private void setText()
		{
			Textbox.Select();
			string buf="";
			for(int i=0;i<names.Length;i++)
			{
				// The first name equal to the list box text decides the filter, so with duplicate
				// names the earlier record wins; no match clears the text box.
				if(names[i]==listbox.Text){
					buf=filters[i];
					break;
				}
			}
			Textbox.Text=buf;
		}
		public void setText(string buf)
		{
			Textbox.Select();
			Textbox.Text=buf;	
			form.Activate();
		}		

		public void read(string ps)
		{
			pawd=ps;
			clsImg.setPass(pawd);
			load();
		}
		public void chgpass(string newpass,string oldpass)
		{
			pawd=oldpass;
			load();
			// Loads every group's memos and flags every record "2" so save() rewrites every
			// group's memo file under the new password; the image files are re-keyed too.
			for(int i=ary_State_Key_filter_name.Count,j=0;j<i;j++)
			{
				loadMemo(ary_State_Key_filter_name[j].ToString().Substring(1));
				ary_State_Key_filter_name[j]="2"+ary_State_Key_filter_name[j].ToString().Substring(1);
			}
			foreach(string img in Directory.GetFiles(saveDir,"*.img"))
			{
				clsImg.chgpass(Path.GetFileName(img),newpass,oldpass);
			}
			pawd=newpass;
			save();
			
		}
		
		public void delete(string inkey)
		{
			// inkey is the 14-character group id plus key; characters 6 on are the person key, and
			// loadMemo brings in the group's memos so save can rewrite that file without this one.
			string key=inkey.Substring(6);
			loadMemo(inkey);

			int cnt=0;
			foreach(string buf in ary_State_Key_filter_name)
			{
				string okey=buf.Substring(7,8);
				if(okey==key)
				{
					// Only the first matching record is removed, and nothing is written here;
					// deletekey holds a single key, so save drops the memo of whichever key it
					// holds at that time.
					deletekey=buf.Substring(1,14);
					ary_State_Key_filter_name.RemoveAt(cnt);
					break;
				}
				cnt++;
			}
		}
		public string add(string inkey,string name,string filter,string group,string memo)
		{
			// outkey keeps the caller's full key, while inkey is cut to the 8-digit person key.
			string outkey=inkey;
			if(group.Length==0)
				group="-";
			bool blis=false;
			if(inkey.Length>=6)
				inkey=inkey.Substring(6);
			
			int cnt=0;
			int cnt_ok=0;
			string gr=null;
			int mx_gr=0;
			int mx=0;
			// Looks up the group id by name; if the name is absent, the new id is one above the
			// largest, e.g. ids 000001 and 000003 give 000004.
			foreach(string buf in ary_State_key_Group)
			{
				if(buf.Substring(6)==group)
				{
					gr=buf.Substring(0,6);
					break;
				}
				cnt++;
				int gr_cnt=int.Parse(buf.Substring(0,6));
				if(mx_gr<gr_cnt)
				{
					mx_gr=gr_cnt;
				}
			}
			if(gr==null)
			{
				gr=(mx_gr+1).ToString("000000");
				ary_State_key_Group.Add(gr+group);
			}
			
			// cnt_ok ends at the index of the record with this person key; mx is the largest key
			// seen before that point and is used only when no record matches.
			foreach(string buf in ary_State_Key_filter_name)
			{
				string okey=buf.Substring(7,8);
				if(okey==inkey)
				{
					blis=true;
					break;
				}
				int key=int.Parse(okey);
				if(mx<key)
				{
					mx=key;
				}
				cnt_ok++;
			}
			
			if(blis)
			{
				int cnt_m=0;
				// Loads the old and the new group's memo files so save() keeps their other memos.
				loadMemo(outkey);
				loadMemo(gr+inkey);
				ary_State_Key_filter_name[cnt_ok]="2"+gr+inkey+name+"\t"+filter;
				// A changed group id leaves the old key in deletekey, so save rewrites the old
				// group's memo file, and the '2' flag makes it write the new group's file too.
				if(outkey!=gr+inkey)
				{
					deletekey=outkey;
				}
				foreach(string buf in aryMemo)
				{
					if(buf.Substring(6,8)==inkey)
					{
						clsImg.delete(buf.Substring(0,14),0,gr+inkey);
						aryMemo[cnt_m]=gr+inkey+memo;
						break;
					}
					cnt_m++;
				}
				// No memo with this key was found, so one is appended.
				if(aryMemo.Count==cnt_m)
				{
					aryMemo.Add(gr+inkey+memo);
				}
			}
			else
			{
				// The new person key is one above the largest, e.g. keys 00000002 and 00000005
				// give 00000006.
				mx++;
				inkey=mx.ToString("00000000");
				ary_State_Key_filter_name.Add("2"+gr+inkey+name+"\t"+filter);
				// loadMemo runs before the memo is added because it skips any group that already
				// has a record in aryMemo; adding first would keep the rest of the group's file
				// from loading.
				loadMemo(gr+inkey);
				aryMemo.Add(gr+inkey+memo);
			}
			init();
			// Returns the 14-character group id plus person key.
			return gr+inkey;
		}
		
		public void load()
		{
			// Clearing aryMemo makes each group's memos load again on demand; a file that gives no
			// list leaves an empty one.
			deletekey="-";
			aryMemo.Clear();
			ary_State_Key_filter_name=clsFile.read(Path.Combine(util.GetAppPath("profile"),"profile.dt"),ref pawd);
			if(ary_State_Key_filter_name==null)
				ary_State_Key_filter_name=new ArrayList();
			ary_State_key_Group=clsFile.read(Path.Combine(util.GetAppPath("profile"),"group.dt"),ref pawd);
			if(ary_State_key_Group==null)
				ary_State_key_Group=new ArrayList();
			init();
		}
		public void loadMemo(string instr)
		{
			// A group counts as loaded once any memo of it is in aryMemo; its file is read only
			// otherwise.
			string key=instr.Substring(0,6);
			foreach(string buf in aryMemo)
			{
				if(buf.StartsWith(key))
				{
					return;
				}
			}
			ArrayList loadm=clsFile.read(Path.Combine(util.GetAppPath("profile"),key+".dt"),ref pawd);
			if(loadm!=null)
			{				
				foreach(string buf in loadm)
				{
					aryMemo.Add(buf);
				}
			}
		}

		public void save()
		{
			// gral_ary collects the groups whose memo file is rewritten (the deleted key's group
			// and every group with a '2' record), gral_ary2 every group still in use, and be
			// whether the profile and group files need writing.
			bool be=false;
			ArrayList gral_ary=new ArrayList();
			ArrayList gral_ary2=new ArrayList();
			if(deletekey!="-")
			{
				be=true;	
				gral_ary.Add(deletekey.Substring(0,6));
			}
			foreach(string buf in ary_State_Key_filter_name)
			{
				string s1=buf.Substring(0,1);
				string gral=buf.Substring(1,6);
				if(s1=="1")
				{
					be=true;	
				}
				if(s1=="2")
				{
					if(!gral_ary.Contains(gral))
						gral_ary.Add(gral);
					be=true;
				}
				if(!gral_ary2.Contains(gral))
					gral_ary2.Add(gral);					
			}			
			int cnt=ary_State_Key_filter_name.Count;
			for(int i=0;i<cnt;i++)
			{
				// Flags are reset to '0' before writing, so the stored records carry no pending
				// change.
				ary_State_Key_filter_name[i]="0"+ary_State_Key_filter_name[i].ToString().Substring(1);
			}
			for(int i=0;i<ary_State_key_Group.Count;i++)
			{
				string buf=(string)ary_State_key_Group[i];
				// Groups that no person belongs to any more are dropped from the group list.
				if(!gral_ary2.Contains(buf.Substring(0,6)))
				{
					ary_State_key_Group.RemoveAt(i);
					i--;
				}
			}

			if(be)
			{
				clsFile.Write(Path.Combine(util.GetAppPath("profile"),"profile.dt"),pawd,ary_State_Key_filter_name,false);
				clsFile.Write(Path.Combine(util.GetAppPath("profile"),"group.dt"),pawd,ary_State_key_Group,true);
			}
			foreach(string buf in gral_ary)
			{
				ArrayList aryBuf=new ArrayList();
				foreach(string imgAry in aryMemo)
				{						
					// Memos of the deleted key are left out; a group with none left has its memo
					// file deleted.
					if(imgAry.StartsWith(buf)&&(!imgAry.StartsWith(deletekey)))
					{
						aryBuf.Add(imgAry);
					}
				}
				if(aryBuf.Count==0)
				{
					File.Delete(Path.Combine(util.GetAppPath("profile"),buf+".dt"));
				}
				else
				{
					clsFile.Write(Path.Combine(util.GetAppPath("profile"),buf+".dt"),pawd,aryBuf,false);
				}
			}
			// Reloading clears aryMemo and deletekey, so the memos loaded for this save are not
			// kept.
			load();
		}
	}
}
