/*
 * Static helpers for date-time text, application folders and Shift_JIS line files. getDTDT splits
 * a string made of a one-character code, a yyyyMMddhhmmss timestamp and trailing text into display
 * parts. delSlash and addSlash convert between the 14-digit timestamp and the slashed 19-character
 * form.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace BraderenViewer
{
	/// <summary>
	/// utilのサマリ説明です。
	/// </summary>
	public class util
	{
		public util()
		{
		}

		public static string[] getDTDT(string str){

			// 開始日 終了日
			string dt="";
			string dt1 = "";
			string dt2 = "";
			string wd ="";
			// Slots hold: 0 the date yyyy/MM/dd, 1 the weekday in parentheses, 2 the time
			// hh:mm:ss, 3 the text after the timestamp, 4 the leading code, and 5 the first two
			// characters of that text, set only for codes 2 and 3 and otherwise null.
			string[] ary = new string[6];

			// パラメータを日付と時刻に分ける
			string inDt = str;	// 日付
			ary[4] = inDt.Substring(0,1);
			// The input needs at least 15 characters, the code plus 14 digits, or Substring
			// throws.
			inDt = inDt.Substring(1);
			dt1 = inDt.Substring(0,4);
			dt1 += "/";
			dt1 +=  inDt.Substring(4,2);
			dt1 += "/";
			dt1 += inDt.Substring(6,2);
			dt = dt1;	// yyyy/mm/dd

			DateTime dt4 = DateTime.ParseExact(dt, "yyyy/MM/dd", null);
			// ddd gives the abbreviated weekday name of the current culture.
			wd = "(" + dt4.ToString("ddd") + ")";	// 曜日

			dt2 = inDt.Substring(8,2);
			dt2 += ":";
			dt2 += inDt.Substring(10,2);
			dt2 += ":";
			dt2 += inDt.Substring(12,2);			// hhmmss

			ary[0] = dt1;
			ary[1] = wd;
			ary[2] = dt2;
			ary[3] = inDt.Substring(14);
			if(ary[4].Equals("2") || ary[4].Equals("3")){
				ary[5] = inDt.Substring(14,2);
			}
			return ary;
		}

		/// <summary>
		///  アプリケーションのあるパスを返す
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string GetAppPath(string str)
		{
			string appPath = GetAppPath();
			string strPath = Path.Combine(appPath, str);
			// Creates the subfolder on first use so the returned directory exists.
			if(!Directory.Exists(strPath)){
				Directory.CreateDirectory(strPath);
			}
			return strPath;
		}

		/// <summary>
		///  アプリケーションのあるパスを返す
		/// </summary>
		/// <returns></returns>
		public static string GetAppPath(){
			string filePath = Assembly.GetExecutingAssembly().Location;
			return Path.GetDirectoryName(filePath);
		}

		public static ArrayList GetFileList(string str){
			// フォルダ内のファイルを配列で取得
			ArrayList ary = new ArrayList();
			DirectoryInfo di = new DirectoryInfo(str);
			foreach( FileInfo fi in di.GetFiles("*.*"))
			{		// フォルダ内のファイルを１つずつ取り出し、ファイル名を積む
				// Only file names are collected, without the folder path.
				ary.Add(fi.Name);
			}
			return ary;
		}

		public static ArrayList read(ArrayList ret,string iniFile){

			// Lines are appended to the caller's list. On any exception the message goes to the
			// console and the lines read so far are returned.
			try{
				using(System.IO.StreamReader sr = new System.IO.StreamReader(iniFile,
				System.Text.Encoding.GetEncoding("Shift_JIS"))){
					string str;
					while((str = sr.ReadLine()) != null){
						ret.Add(str);
					}
				}
			}catch (Exception e){
				Console.WriteLine("The file could not be read:");
				Console.WriteLine(e.Message); 
			}
			return ret;
		}

		public static void write(string iniFile,ArrayList ary){
			// false overwrites any existing file, and each element must be a string.
			using( StreamWriter sw = new StreamWriter(iniFile , false , Encoding.GetEncoding("Shift_JIS"))){
				for(int i=0;i<ary.Count;i++){
					sw.WriteLine((string)ary[i]);
				}
			}
		}

		public static void delSlash(ref string inDt){
			// Only a 19-character value is changed; other lengths are left as they are.
			if(inDt.Length == 19)
				inDt = inDt.Substring(0,4)+
				inDt.Substring(5,2)+
				inDt.Substring(8,2)+
				inDt.Substring(11,2)+
				inDt.Substring(14,2)+
				inDt.Substring(17,2);
		}


		public static void addSlash(ref string ymdhms){
			// Only a 14-character value is reformatted.
			if(ymdhms.Length == 14){
				StringBuilder wkDt = new StringBuilder();
				wkDt.Append(ymdhms.Substring(0, 4));
				wkDt.Append("/");
				wkDt.Append(ymdhms.Substring(4, 2));
				wkDt.Append("/");
				wkDt.Append(ymdhms.Substring(6, 2));
				wkDt.Append(" ");
				wkDt.Append(ymdhms.Substring(8, 2));
				wkDt.Append(":");
				wkDt.Append(ymdhms.Substring(10, 2));
				wkDt.Append(":");
				wkDt.Append(ymdhms.Substring(12, 2));
				ymdhms = wkDt.ToString();
			}
		}
	}
}
