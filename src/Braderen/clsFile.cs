/*
 * Stores a list of strings or byte arrays in a binary file whose first record is a password
 * string, and reads the list back. Write and WriteByte build one buffer of records, each a 4-byte
 * length in platform byte order followed by that many bytes, with strings as UTF-16 little-endian.
 * They shift every byte down by 10 with chgb2, and write_bin_file then stores the buffer in
 * reverse order. ReadByte and read undo these steps in the opposite order through read_bin_file
 * and chgb1.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
namespace Braderen
{
	/// <summary>
	/// clsFile の概要の説明です。
	/// </summary>
	public class clsFile
	{
		private const int up = 10;

		/// <summary>
		/// Adds 10 to each byte in place, wrapping past 255, which undoes chgb2: 251 becomes 261,
		/// then 5.
		/// </summary>
		private static byte[] chgb1(byte[] bt)
		{
			for (int i = 0; i < bt.Length; i++)
			{
				int v = bt[i];
				v = v + up;
				if (v > 255)
				{
					v = v - 256;
				}
				bt[i] = (byte) v;
			}
			return bt;
		}

		/// <summary>
		/// Subtracts 10 from each byte in place, wrapping below 0: 5 becomes -5, then 251.
		/// </summary>
		private static byte[] chgb2(byte[] bt)
		{
			for (int i = 0; i < bt.Length; i++)
			{
				int v = bt[i];
				v = v - up;
				if (v < 0)
				{
					v = v + 256;
				}
				bt[i] = (byte) v;
			}
			return bt;
		}

		private static Encoding enc = Encoding.Unicode;
		/// <summary>
		/// When isSort is set, the caller's list is sorted in place before writing. The first pass
		/// sizes the buffer exactly: a password "ab" (4 bytes) plus one item "xyz" (6 bytes) gives
		/// 4+4+4+6 = 18 bytes. The second pass fills the buffer at the running offset len. Every
		/// item must be a string, or the cast throws.
		/// </summary>
		public static void Write(string fName, string psword,ArrayList ary,Boolean isSort){
			if(isSort){
				IComparer comp=new StrLenComparer();
				ary.Sort(comp);
			}
			int len=4;
			len=len+ enc.GetByteCount(psword);
			for(int i=0;i<ary.Count;i++){
				string str=(string)ary[i];
				len=len+4;
				len=len + enc.GetByteCount(str);
			}
			byte[] bt=new byte[len];
			len=0;
			int len0=enc.GetByteCount(psword);
			byte[] qq = BitConverter.GetBytes(len0);
			Array.Copy(qq,0,bt,len,4);
			len=len+4;
			qq = enc.GetBytes(psword);
			Array.Copy(qq,0,bt,len,len0);
			len=len+len0;
			for(int i=0;i<ary.Count;i++){
				string str=(string)ary[i];
				len0=enc.GetByteCount(str);
				qq = BitConverter.GetBytes(len0);
				Array.Copy(qq,0,bt,len,4);
				len=len+4;
				qq = enc.GetBytes(str);
				Array.Copy(qq,0,bt,len,len0);
				len=len+ len0;
			}
			bt=chgb2(bt);
			write_bin_file(fName, bt);
		}
		/// <summary>
		/// Uses the same layout as Write, but items are byte arrays copied unchanged; only the
		/// password is UTF-16 encoded.
		/// </summary>
		public static void WriteByte(string fName, string psword,ArrayList ary){
			int len=4;
			len=len+ enc.GetByteCount(psword);
			for(int i=0;i<ary.Count;i++){
				byte[] b=(byte[])ary[i];
				len=len+4;
				len=len + b.Length;
			}
			byte[] bt=new byte[len];
			len=0;
			int len0=enc.GetByteCount(psword);
			byte[] qq = BitConverter.GetBytes(len0);
			Array.Copy(qq,0,bt,len,4);
			len=len+4;
			qq = enc.GetBytes(psword);
			Array.Copy(qq,0,bt,len,len0);
			len=len+len0;
			for(int i=0;i<ary.Count;i++){
				byte[] str=(byte[])ary[i];
				len0=str.Length;
				qq = BitConverter.GetBytes(len0);
				Array.Copy(qq,0,bt,len,4);
				len=len+4;
				Array.Copy(str,0,bt,len,len0);
				len=len+ len0;
			}
			bt=chgb2(bt);
			write_bin_file(fName, bt);
		}
		/// <summary>
		/// Returns null when the file is missing. An empty file gives an empty list and a null
		/// password. The first record becomes the password, and each later record is copied into
		/// its own array.
		/// </summary>
		public static ArrayList ReadByte(string file, out string password)
		{
			password=null;
			ArrayList ret=new ArrayList();
			byte[] bt=read_bin_file(file);
			if(bt==null)return null;
			bt=chgb1(bt);
			int i=0;
			while(bt.Length > i){
				int slen=BitConverter.ToInt32(bt, i);
				i=i+4;
				if(password==null){
					password=enc.GetString(bt,i,slen);
				}else{
					try{
						byte[] b=new byte[slen];
						Array.Copy(bt,i,b,0,slen);
						ret.Add(b);
					}catch(Exception e1){
						string st3=e1.ToString();
					}
				}
				i=i+slen;
			}
			return ret;
		}

		/// <summary>
		/// On entry, password holds the expected value, or null to accept any. A missing file
		/// returns null and leaves password unchanged. If an expected password differs from the
		/// stored one, the list is emptied and password is set back to the expected value.
		/// </summary>
		public static ArrayList read(string file, ref string password){
			string passwordIn=password;
			password=null;
			ArrayList ret=new ArrayList();
			byte[] bt=read_bin_file(file);
			if(bt==null){
				password=passwordIn;
				return null;
			}
			bt=chgb1(bt);
			int i=0;
			while(bt.Length > i){
				int slen=BitConverter.ToInt32(bt, i);
				i=i+4;
				string s=enc.GetString(bt,i,slen);
				i=i+slen;
				if(password==null){
					password=s;
				}else{
					try{
						ret.Add(s);
					}catch(Exception e1){
						string st3=e1.ToString();
					}
				}
			}
			if(passwordIn != null && passwordIn != password){
				password=passwordIn;
				ret.Clear();
			}
			return ret;
		}

		/// <summary>
		/// Fills the array from its last slot back to its first, so the reversed order used by
		/// write_bin_file comes out forward again.
		/// </summary>
		private static byte[] read_bin_file(String file_name )
		{
			if(!File.Exists(file_name))return null;
			FileInfo cFileInfo=new FileInfo(file_name);
			long lLen=cFileInfo.Length;
			byte[] fileData = new byte[lLen];
			FileStream fStream = new FileStream(file_name, FileMode.Open, FileAccess.Read);
			int lTmp;
			while( (lTmp=fStream.ReadByte()) != -1){
				fileData[--lLen] =(byte) lTmp;
			}
			fStream.Close();
			return fileData;
		}

		private static void write_bin_file(String file_name , byte[] bt)
		{
			FileStream fStream = new FileStream(file_name, FileMode.Create);
			for(int i=bt.Length - 1;i >= 0;i--){
				fStream.WriteByte( bt[i]);
			}
			fStream.Close();
		}
	}
	/// <summary>
	/// Compares strings by everything after their first character. A null, empty or non-string
	/// value makes the cast or Substring throw, and the pair then counts as equal.
	/// </summary>
	public class StrLenComparer : IComparer  {
		public int Compare (Object x, Object y)  {
			// IComparerインターフェイスの実装
			try{
				string s1=(string)x;
				string s2=(string)y;
				return s1.Substring(1).CompareTo(s2.Substring(1));
			}catch{
				return 0;
			}
		}
	}
}
