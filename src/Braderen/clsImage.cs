/*
 * Keeps images in archive files under fileDir, named by the first six characters of a 14-digit
 * timestamp plus ".img", using clsFile's byte-record format. Each record is the timestamp as an
 * 8-byte long followed by the raw bytes of an image file. Records are only listed, removed or
 * moved when the archive's password record equals the one set with setPass. The Slash variants
 * first strip the separators from a 19-character timestamp. getImgList and delete build their
 * results in the shared ret list, which each call clears.
 */
using System;
using System.IO;
using System.Collections;
namespace Braderen
{
	/// <summary>
	/// clsImage の概要の説明です。
	/// </summary>
	public class clsImage
	{
		public string fileDir;
		private string password;
		private string strfile;
		public clsImage(string str)
		{
			fileDir=str;
		}
		public void setPass(string str){
			password=str;
		}
		public ArrayList getImgListSlash(string str){
			// Keeps characters 0-3, 5-6, 8-9, 11-12, 14-15 and 17-18 and drops the single
			// separators between them, so 19 characters become 14 digits; shorter input throws.
			str=str.Substring(0,4)+ str.Substring(5,2)+ str.Substring(8,2)+ str.Substring(11,2)+ str.Substring(14,2)+ str.Substring(17,2);
			return getImgList(str);
		}
		/// <summary>
		/// The list returned by getImgList is this same object, so a later getImgList, delete or
		/// ImgInit call empties it.
		/// </summary>
		private ArrayList ret=new ArrayList();
		/// <summary>
		/// setPass must be called first: the password is compared with the stored one, and a
		/// mismatch returns an empty list.
		/// </summary>
		public ArrayList getImgList(string str){
			ret.Clear();
			long iLong=(Int64.Parse(str));
			byte[] bt=BitConverter.GetBytes(iLong);
			strfile=System.IO.Path.Combine(fileDir, str.Substring(0,6) + ".img");

			string strPass;
			ArrayList ary=clsFile.ReadByte(strfile,out strPass);
			if(ary == null || ary.Count==0){
				return ret;
			}
			if(password.Equals(strPass)){
				for(int i=0;i<ary.Count;i++){
					byte[] bt2=(byte[])ary[i];
					// A record matches when its first 8 bytes equal the timestamp's BitConverter
					// bytes; the image bytes after them are copied out.
					if(bt[0]==bt2[0] && bt[1]==bt2[1] && bt[2]==bt2[2] && bt[3]==bt2[3]
						&& bt[4]==bt2[4] && bt[5]==bt2[5] && bt[6]==bt2[6] && bt[7]==bt2[7]){
						byte[] btxx=new byte[bt2.Length-8];
						Array.Copy(bt2,8,btxx,0,bt2.Length - 8);
						ret.Add(btxx);
					}
				}
			}
			return ret;			
		}
		public void saveSlash(string imgpath,string ymdhms){
			ymdhms=ymdhms.Substring(0,4)+ ymdhms.Substring(5,2)+ ymdhms.Substring(8,2)+ ymdhms.Substring(11,2)+ ymdhms.Substring(14,2)+ ymdhms.Substring(17,2);
			save(imgpath,ymdhms);
		}
		/// <summary>
		/// Appends one record and rewrites the whole archive under this instance's password,
		/// whatever password the existing archive held.
		/// </summary>
		public void save(string imgpath,string ymdhms){
			strfile=System.IO.Path.Combine(fileDir, ymdhms.Substring(0,6) + ".img");
			string psw;
			ArrayList ary=clsFile.ReadByte(strfile,out psw);
			if(ary==null)ary=new ArrayList();
			long iLong=(Int64.Parse(ymdhms));
			byte[] bt=BitConverter.GetBytes(iLong);
			FileStream fileStreamR=new FileStream(imgpath,FileMode.Open,FileAccess.Read);
			BinaryReader binR=new BinaryReader(fileStreamR);
			byte[] bt2=binR.ReadBytes((int)fileStreamR.Length);
			byte[] bt3=new byte[bt.Length + bt2.Length];
			Array.Copy(bt,0,bt3,0,bt.Length);
			Array.Copy(bt2,0,bt3,bt.Length,bt2.Length);
			ary.Add(bt3);
			clsFile.WriteByte(strfile,password,ary);
			binR.Close();
			fileStreamR.Close();
		}
		/// <summary>
		/// file is a name relative to fileDir. The archive is rewritten with newpass only when its
		/// stored password equals oldpass.
		/// </summary>
		public void chgpass(string file,string newpass, string oldpass){
			file=System.IO.Path.Combine(fileDir, file);
			string psw;
			ArrayList ary=clsFile.ReadByte(file,out psw);
			if(ary==null)ary=new ArrayList();
			if(psw.Equals(oldpass)){
				clsFile.WriteByte(file,newpass,ary);
			}
		}
		public void deleteSlash(string str, int cnt, string str2){
			str=str.Substring(0,4)+ str.Substring(5,2)+ str.Substring(8,2)+ str.Substring(11,2)+ str.Substring(14,2)+ str.Substring(17,2);
			delete(str,cnt, str2);
		}
		/// <summary>
		/// Removes or moves records stamped str. With str2 empty, cnt picks which matching record,
		/// counting from 0, to drop: with three matches and cnt 1, the first and third stay, and a
		/// negative cnt drops them all. With str2 given, every match is restamped with str2 and
		/// either stays in this archive or moves to str2's archive.
		/// </summary>
		public void delete(string str, int cnt, string str2){
			ret.Clear();
			long iLong=(Int64.Parse(str));
			byte[] bt=BitConverter.GetBytes(iLong);
			strfile=System.IO.Path.Combine(fileDir, str.Substring(0,6) + ".img");
			string passWord,passWord2;
			int i1=0;
			string strfile2=null;
			ArrayList ary2=null;
			ArrayList ary=clsFile.ReadByte(strfile,out passWord);
			if(ary == null || ary.Count==0){
				return ;
			}
			if(str2 != null && str2.Length > 0){
				// A 19-character str2 is taken as the separated form; any other length is used as
				// given.
				if(str2.Length==19){
					str2=str2.Substring(0,4)+ str2.Substring(5,2)+ str2.Substring(8,2)+ str2.Substring(11,2)+ str2.Substring(14,2)+ str2.Substring(17,2);
				}
				if(str.Substring(0,6) != str2.Substring(0,6)){
					strfile2=System.IO.Path.Combine(fileDir, str2.Substring(0,6) + ".img");
					ary2=clsFile.ReadByte(strfile2,out passWord2);
					if(ary2 == null || ary2.Count==0){
						ary2=new ArrayList();
					}else if(passWord2 != passWord){
						return;
					}
				}
			}
			if(password.Equals(passWord)){
				for(int i=0;i<ary.Count;i++){
					byte[] bt2=(byte[])ary[i];
					if(bt[0]==bt2[0] && bt[1]==bt2[1] && bt[2]==bt2[2] && bt[3]==bt2[3]
						&& bt[4]==bt2[4] && bt[5]==bt2[5] && bt[6]==bt2[6] && bt[7]==bt2[7]){
						if(str2 != null && str2.Length > 0){
							long iLong2=(Int64.Parse(str2));
							byte[] bt3=BitConverter.GetBytes(iLong2);
							bt2[0]=bt3[0];
							bt2[1]=bt3[1];
							bt2[2]=bt3[2];
							bt2[3]=bt3[3];
							bt2[4]=bt3[4];
							bt2[5]=bt3[5];
							bt2[6]=bt3[6];
							bt2[7]=bt3[7];
							if(ary2 != null){
								ary2.Add(bt2);
							}else{
								ret.Add(bt2);
							}
						}else if(cnt!=i1 && cnt >= 0){
							ret.Add(ary[i]);
						}
						i1++;
					}else{
						ret.Add(ary[i]);
					}
				}
				// An archive left with no records is deleted rather than written empty.
				if(ret.Count==0){
					System.IO.File.Delete(strfile);
				}else{
					clsFile.WriteByte(strfile,password,ret);
				}
				if(ary2 != null){
					clsFile.WriteByte(strfile2,password,ary2);
				}
			}
		}
		public void ImgInit(){
			ret.Clear();
		}
	}
}
