/*
 * Keeps the monthly .dat files of a data directory and hands one or more months at a time to a
 * Data object for reading and editing. The constructor makes a monmon for each .dat file and takes
 * the password from the first one. setMonth reads the months chosen by getDates into dda, and
 * getData, setData, getList and delete all work on dda, so setMonth must run before them.
 * getData_for_link loads a single month into a separate dda_for_link, leaving the current
 * selection alone. The image calls set the current password on clsImage first.
 */
using System;
using System.Collections;
namespace Braderen
{
	/// <summary>
	/// clsData の概要の説明です。
	/// </summary>
	public class clsData
	{
		private ArrayList DataList=new ArrayList();
		private Data dda=null;
		private Data dda_for_link=null;
		private clsImage clsImg=null;
		private string Data_Dir=util.GetAppPath("data");
		private ArrayList FileList=null;
		private string pawd=null;
		private clsIni clsI = null;
		private clsRank clsR=null;
		public clsData(clsIni ci,clsRank cR)
		{
			clsI=ci;
			clsR=cR;
			// A non-empty anotherPath from the ini replaces the default data directory for both
			// the month files and the images.
			if(clsI.anotherPath.Length != 0){Data_Dir=clsI.anotherPath;}
			clsImg=new clsImage(Data_Dir);
			FileList=util.GetFileList(Data_Dir);
			for(int i=0;i<FileList.Count;i++){
				string str=(string)FileList[i];
				if(str.EndsWith(".dat")){
					monmon mm=new monmon(str);
					// Only the first .dat file supplies the password, and every later file is read
					// with that same one.
					if(pawd==null){
						pawd=mm.getPassword(Data_Dir);
					}
					DataList.Add(mm);

				}
			}
		}
		public void setMonth(string str,int cnt){
			// Months created inside the previous dda are added to DataList before dda is replaced,
			// so they stay selectable and are written by end.
			if(dda != null){
				ArrayList ary3=dda.getNew();
				for(int i=0;i<ary3.Count;i++){
					if(!DataList.Contains(ary3[i])){
						DataList.Add(ary3[i]);
					}
				}
			}
			string[] aryStr=getDates(str,cnt);
			ArrayList ret=new ArrayList();
			for(int i=0;i<DataList.Count;i++){
				monmon mm=(monmon)DataList[i];
				if(IsContain(mm.name,aryStr)){
					mm.read(Data_Dir,pawd);
					ret.Add(mm);
				}
			}
			dda=new Data(ret,clsI);
		}
		public void getMonth(string str){
			string[] aryStr=getDates(str,1);
			ArrayList ret=new ArrayList();
			for(int i=0;i<DataList.Count;i++){
				monmon mm=(monmon)DataList[i];
				if(IsContain(mm.name,aryStr)){
					mm.read(Data_Dir,pawd);
					ret.Add(mm);
				}
			}
			dda_for_link=new Data(ret,clsI);
		}
		public void end(){
			// Every known month is written first, then the new months dda created.
			for(int i=0;i<DataList.Count;i++){
				monmon mm=(monmon)DataList[i];
				mm.write(Data_Dir,pawd);
			}
			if(dda != null){
				ArrayList ret=dda.getNew();
				for(int i=0;i<ret.Count;i++){
					monmon mm=(monmon)ret[i];
					mm.write(Data_Dir,pawd);
				}
			}
		}
		public string getData(string str){
			bool b;
			return dda.getData(str, out b);
		}
		public int getRank(string str,ref string retstr,ref string hee){
			string ret=dda.getRank(str);
			// The first two characters of a stored rank are the hee value that setData writes; a
			// value starting "00", or one of two characters or fewer, gives "Point".
			if(ret != null && ret.Length > 2 && !ret.StartsWith("00")){
				hee=ret.Substring(0,2);
			}else{
				hee="Point";
			}
			// An empty rank returns 1 without asking clsR; otherwise the first two characters
			// become "00" before the lookup.
			if(ret.Length == 0){
				retstr="";
				return 1;
			}
			return clsR.getRank(str,"00" + ret.Substring(2),ref retstr);
		}
		public string getData_for_link(string ymdhms){
			bool b;
			return getData_for_link(ymdhms, out b);
		}
		public string getData_for_link(string ymdhms, out bool isImage){
			// A 14-character yyyyMMddHHmmss key gives its month directly; any other is read as
			// yyyy/MM, e.g. "2024/03/05 10:00:00" gives 202403.
			if(ymdhms.Length == 14){
				getMonth(ymdhms.Substring(0,6));
			}else{
				getMonth(ymdhms.Substring(0,4) + ymdhms.Substring(5,2));
			}
			return dda_for_link.getData(ymdhms, out isImage);
		}
		public void delete(string str){
			dda.Delete(str);
			DeleteImg(str, -1);
		}
		public void setData(string str,string str1,string ch,string rank1,string rank2,string hee){
			int int_rank2=0;
			// A rank2 or hee that does not parse counts as 0.
			try{
				int_rank2=Int32.Parse(rank2);
			}catch{}
			int hee_int=0;
			try{
				hee_int=Int32.Parse(hee);
			}catch{}
			string retstr=clsR.setRank(str,int_rank2,rank1);
			// With a rank or a non-zero hee, the text is stored as the two-digit hee, then the
			// rank string past its first two characters, then str1; e.g. hee "5" with no rank
			// gives "05" and four spaces before str1. A ch of 0 or 1 becomes 2 or 3.
			if(retstr.Length > 0 || hee_int != 0 ){
				if(retstr.Length == 0){
					retstr="      ";
				}
				if(ch=="0"){ch="2";}
				if(ch=="1"){ch="3";}
				dda.setData(str,hee_int.ToString("00") + retstr.Substring(2) + str1,ch);
			}else{
				dda.setData(str,str1,ch);
			}
		}
		public void setDataImp(string str){
			// Import lines are one flag character, then a 14-character key, then the text.
			setData(str.Substring(1,14),str.Substring(15),str.Substring(0,1),"","","");
		}
		public void setData_date(DateTime dt,string str1,string ch){
			setMonth(dt.ToString("yyyyMM"),1);
			setData(dt.ToString("yyyy/MM/dd HH:mm:ss"),str1,ch,"","","");
		}
		public ArrayList getList(string st2,string str,string str3,string str4){
			return dda.getList(st2,str,str3,str4);
		}
		public ArrayList getList(DateTime st2,string str,string str3,string str4){
			return dda.getList(st2.ToString("yyyyMMdd"),str,str3,str4);
		}
		public string[] getDtList(){
			string[] ret=new string[DataList.Count];
			for(int i=0;i<DataList.Count;i++){
				monmon mm=(monmon)DataList[i];
				ret[i]=mm.name;
			}
			return ret;
		}
		public ArrayList getList2(string str){
			// Dividing by 100 turns yyyyMMdd into yyyyMM, e.g. 20240315 gives 202403, and the
			// months on either side of it, 202404 and 202402, are collected.
			int i=Int32.Parse(str);
			i=i/100;
			string n=getNextMon(i,1).ToString();
			string b=getNextMon(i,-1).ToString();
			ArrayList ret=new ArrayList();
			for(int m=0;m<DataList.Count;m++){
				monmon mm=(monmon)DataList[m];
				if(mm.name == n || mm.name == b){
					// A month adds entries only when its calendar list has not been read yet.
					if(mm.ary_dt_calendar == null){
						mm.read_dt(Data_Dir,pawd);
						if(mm.ary_dt_calendar != null){
							for(int i2=0;i2<mm.ary_dt_calendar.Count;i2++){
								ret.Add(mm.ary_dt_calendar[i2]);
							}
						}
					}
				}
			}
			return ret;
		}
		private int getNextMon(int from,int ad){
			int ret=from + ad;
			// A month of 00 or 13 wraps into the next or previous year: 202401-1 = 202400 becomes
			// 202312, and 202412+1 = 202413 becomes 202501.
			if(ret % 100 == 0){
				ret =ret - 88;
			}else if(ret % 100 == 13){
				ret =ret + 88;
			}
			return ret;
		}
		private Boolean IsContain(string str1,string[] str2){
			if(str2 == null) return true;
			for(int i=0;i<str2.Length;i++){
				if(str1 == str2[i]) return true;
			}
			return false;
		}
		private string[] getDates(string now,int cnt){
			// A null result makes IsContain match every month, so cnt 0 loads all of them.
			if(cnt == 0)return null;
			int nowInt=Int32.Parse(now);
			// 101 means the given month only; 100 means three months starting from the one after
			// it, e.g. 202412 gives 202501, 202412, 202411.
			if(cnt == 101){
				cnt= 1;
			}else if(cnt == 100){
				cnt = 3;
				nowInt++;
				if(nowInt % 100 == 13){
					nowInt=nowInt + 100;
					nowInt=nowInt - 12;
				}
			}
			string[] ret=new string[cnt];
			for(int i=0;i<cnt;i++){
				ret[i]=nowInt.ToString();
				nowInt--;
				if(nowInt % 100 == 0){
					nowInt = nowInt - 88;
				}
			}
			return ret;
		}
		public ArrayList getImgList(string str){
			clsImg.setPass(pawd);
			return clsImg.getImgListSlash(str);
		}
		public void SaveImgFile(string imgpath,string dt){
			clsImg.setPass(pawd);
			clsImg.saveSlash(imgpath, dt);
		}
		public void DeleteImg(string file, int dt){
			clsImg.setPass(pawd);
			clsImg.deleteSlash(file, dt, null);
		}
		public void changeImg(string from, string to){
			clsImg.setPass(pawd);
			clsImg.deleteSlash(from, 0, to);
		}
		public void ImgInit(){
			clsImg.ImgInit();
		}
		public string getPassword(){
			return pawd;
		}
		public void SetPassword(string newPass, string oldPass){
			// Each month and each .img file listed by the constructor is passed to chgpass before
			// pawd takes the new password.
			for(int i=0;i<DataList.Count;i++){
				monmon mm=(monmon)DataList[i];
				mm.chgpass(Data_Dir,newPass,oldPass);
			}
			for(int i=0;i<FileList.Count;i++){
				string str=(string)FileList[i];
				if(str.EndsWith(".img")){
					clsImg.chgpass(str, newPass, oldPass);
				}
			}
			pawd=newPass;
		}
	}
}
