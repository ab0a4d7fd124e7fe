/*
 * Stores timestamped images in per-month binary files, named from the yyyyMM prefix plus .img
 * under fileDir, which are read and written through clsFile together with a password. Each record
 * is a byte array: the first 8 bytes are BitConverter.GetBytes of the 14-digit yyyymmddhhmmss
 * number, and the rest is the image. getImgList, save and delete rebuild that key and compare it
 * byte by byte, and the Slash variants first strip the separators from yyyy/MM/dd hh:mm:ss text.
 * setPass must be called before getImgList or delete.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace BraderenViewer
{
	/// <summary>
	/// imgDataUtilのサマリ説明です。
	/// </summary>
	public class clsImage
	{
		/// <summary>
		/// This is compared with the password stored in a month file. getImgList and delete call
		/// Equals on it, so leaving it null makes them throw.
		/// </summary>
		private string password;
		public string fileDir;

		private string strfile;
		// 返却値として使用
		ArrayList ret = new ArrayList();

		public clsImage(string str){
			fileDir = str;
		}

		/// <summary>
		/// ファイル暗号の設定
		/// </summary>
		/// <param name="str"></param>
		public void setPass(string str){
			password = str;
		}

		/// <summary>
		/// ファイルから画像をひとつ取得する
		/// </summary>
		/// <param name="str">yyyy/MM/dd hh:mm:ss</param>
		/// <returns>ArrayList(byte)</returns>
		public ArrayList getImgListSlash(string str){
			// Keeps characters 0-3, 5-6, 8-9, 11-12, 14-15 and 17-18 and drops the separators at
			// 4, 7, 10, 13 and 16. Input shorter than 19 characters throws.
			str = str.Substring(0,4) +
				str.Substring(5,2) +
				str.Substring(8,2) +
				str.Substring(11,2) +
				str.Substring(14,2) +
				str.Substring(17,2);
			return getImgList(str);
		}

		/// <summary>
		/// ファイルから画像をひとつ取得する
		/// </summary>
		/// <param name="str">yyyymmddhhmmss</param>
		/// <returns>ArrayList(byte)</returns>
		public ArrayList getImgList(string str){
			// The returned list is the ret field itself, so a later getImgList, delete or ImgInit
			// call empties the list a caller may still hold.
			ret.Clear();
			ArrayList arylist;
			long lng = long.Parse(str);
			// A 14-digit number fits in a long, and its 8 bytes in machine byte order form the
			// record key.
			byte[] find = BitConverter.GetBytes(lng);


			// yyyymmという名称のファイルを開く
			strfile = Path.Combine(fileDir, str.Substring(0,6) + ".img");
			arylist = clsFile.ReadByte(strfile, out string pass);
			if(arylist is null || arylist.Count == 0){
				return ret;
			}
			// On a password mismatch the empty list is returned, the same as for a missing or
			// empty file.
			if(password.Equals(pass)){
				for(int i=0; i < arylist.Count; i++){
					byte[] tmpByte = (byte[])arylist[i];
					if(find[0] == tmpByte[0]
						&& find[1] == tmpByte[1]
						&& find[2] == tmpByte[2]
						&& find[3] == tmpByte[3]
						&& find[4] == tmpByte[4]
						&& find[5] == tmpByte[5]
						&& find[6] == tmpByte[6]
						&& find[7] == tmpByte[7]){
						// Strips the 8-byte key so only image bytes are returned. Every record
						// with the same timestamp is collected.
						byte[] tmp = new byte[tmpByte.Length - 8];
						Array.Copy(tmpByte, 8, tmp, 0, tmpByte.Length - 8);
						ret.Add(tmp);
					}
				}
			}
			return ret;
		}


		public void saveSlash(string imgpath, string ymdhms){
			ymdhms = ymdhms.Substring(0,4) +
				ymdhms.Substring(5,2) + 
				ymdhms.Substring(8,2) + 
				ymdhms.Substring(11,2) + 
				ymdhms.Substring(14,2) + 
				ymdhms.Substring(17,2);
			save(imgpath, ymdhms);
		}

		/// <summary>
		/// 画像をファイルに保存する
		/// </summary>
		/// <param name="imgpath">保存する画像パス</param>
		/// <param name="ymdhms">yyyymmddhhmmss</param>
		public void save(string imgpath, string ymdhms){
			// Existing records are loaded, the new record is appended, and the whole month file is
			// written back under the password from setPass.
			strfile = Path.Combine(fileDir, ymdhms.Substring(0,6) + ".img");
			ArrayList arylist = clsFile.ReadByte(strfile, out string ps);
			if(arylist is null){
				arylist = new ArrayList();
			}
			long lng = long.Parse(ymdhms);
			byte[] tmpByte1 = BitConverter.GetBytes(lng);
			byte[] buf;
			FileStream fs = new FileStream(imgpath,FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fs);
			buf = br.ReadBytes((int)fs.Length);
			byte[] tmpByte2 = new byte[tmpByte1.Length + buf.Length];
			Array.Copy(tmpByte1, 0, tmpByte2, 0, tmpByte1.Length);
			Array.Copy(buf, 0, tmpByte2, tmpByte1.Length, buf.Length);
			// バイト配列リストに積む
			arylist.Add(tmpByte2);
			// 書き出し
			clsFile.WriteByte(strfile,password,arylist);

			br.Close();
			fs.Close();
		}

		public void chgpass(string file ,string newpass, string oldpass){
			file = Path.Combine(fileDir,file);
			ArrayList arylist = clsFile.ReadByte(file, out string ps);
			if(arylist is null){
				arylist = new ArrayList();
			}
			// Rewrites the file under newpass only when its stored password equals oldpass.
			// Otherwise the file is left unchanged.
			if(ps.Equals(oldpass)){
				clsFile.WriteByte(file, newpass, arylist);
			}
		}

		public void deleteSlash(string str, int cnt, string str2){
			str = str.Substring(0,4) +
				str.Substring(5,2) +
				str.Substring(8,2) +
				str.Substring(11,2) +
				str.Substring(14,2) +
				str.Substring(17,2);
			delete(str, cnt, str2);
		}

		/// <summary>
		/// ファイルから画像を削除または移動する
		/// </summary>
		/// <param name="str">yyyymmddhhmmss</param>
		/// <param name="cnt">数</param>
		/// <param name="str2">移動先
		/// 	1.yyyymmddhhmmss
		/// 	2.yyyy/mm/dd hh:mm:ss(スラッシュ付き)</param>
		public void delete(string str, int cnt, string str2){
			// ret collects the records that stay in the source file. The file is rewritten from
			// ret, or deleted when ret ends up empty.
			ret.Clear();
			ArrayList arylist;
			long lng = long.Parse(str);
			byte[] find = BitConverter.GetBytes(lng);
			int cnt2 = 0;
			string strfile2 ="";
			string pass2 = null;
			ArrayList ary_rv = null;
			
			strfile = Path.Combine(fileDir, str.Substring(0,6) + ".img");
			arylist = clsFile.ReadByte(strfile, out string pass);
			if(arylist is null || arylist.Count == 0){
				return;
			}
			if (str2 != null && str2.Length > 0) {
				if (str2.Length == 19) {
					str2 = str2.Substring(0,4) +
						str2.Substring(5,2) +
						str2.Substring(8,2) +
						str2.Substring(11,2) +
						str2.Substring(14,2) +
						str2.Substring(17,2);
				}
				// A move within the same month keeps the re-keyed records in ret. A move to
				// another month loads the target file, and if that target is non-empty with a
				// password different from the source's, the whole call stops.
				if(!str.Substring(0,6).Equals(str2.Substring(0,6))) {
					strfile2 = Path.Combine(fileDir , str2.Substring(0,6) + ".img");
					ary_rv  = clsFile.ReadByte(strfile2, out pass2);
					if(ary_rv is null || ary_rv.Count == 0){
						ary_rv = new ArrayList();
					}else if(pass2 != pass) {
						return;
					}
				}
			}
			
			if(password.Equals(pass)){
				for(int i=0; i < arylist.Count; i++){
					byte[] tmpByte = (byte[])arylist[i];
					if(find[0] == tmpByte[0]
						&& find[1] == tmpByte[1]
						&& find[2] == tmpByte[2]
						&& find[3] == tmpByte[3]
						&& find[4] == tmpByte[4]
						&& find[5] == tmpByte[5]
						&& find[6] == tmpByte[6]
						&& find[7] == tmpByte[7]){
						// A move overwrites the 8-byte key in place, so every matching record gets
						// the new timestamp.
						if (str2 != null && str2.Length > 0) {
							long lng2 = long.Parse(str2);
							byte[] byteArray = BitConverter.GetBytes(lng2);
							tmpByte[0] = byteArray[0];
							tmpByte[1] = byteArray[1];
							tmpByte[2] = byteArray[2];
							tmpByte[3] = byteArray[3];
							tmpByte[4] = byteArray[4];
							tmpByte[5] = byteArray[5];
							tmpByte[6] = byteArray[6];
							tmpByte[7] = byteArray[7];
							if(ary_rv != null){
								ary_rv.Add(tmpByte);
							}else{
								ret.Add(tmpByte);
							}
						} else if (cnt != cnt2 && cnt >= 0) {
							ret.Add(arylist[i]);
						}
						cnt2++;
					}else{
						ret.Add(arylist[i]);
					}
				} 
			
				if(ret.Count == 0){
					System.IO.File.Delete(strfile);
				}else{
					clsFile.WriteByte(strfile,password,ret);
				}
				if(ary_rv != null){
					clsFile.WriteByte(strfile2,password,ary_rv);
				}
			}
		}

		public void ImgInit(){
			ret.Clear();
		}
	}
}
