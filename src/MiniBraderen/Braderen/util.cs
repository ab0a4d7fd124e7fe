/*
 * Static helpers for locating folders beside the running assembly, listing file names in a folder,
 * and reading or writing plain text line by line in Shift_JIS.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Text;

namespace Braderen
{
	//
	// yyyymm.dat　「data」フォルダ直下に作成　
	//
	public class util
	{
		public util()
		{ 
		}

		public static string GetAppPath(string str)
		{
			string strD = GetAppPath();
			string rt = System.IO.Path.Combine(strD, str);
			// Creates the folder on first use, so the returned path exists for later file access.
			if (!Directory.Exists(rt)) Directory.CreateDirectory(rt);
			return rt; 
		}
		public static string GetAppPath()
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		// fileこーなー
		public static ArrayList GetFileList(string str)
		{
			ArrayList ret = new ArrayList();
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(str);
			foreach (System.IO.FileInfo fi in di.GetFiles("*.*"))
			{
				ret.Add(fi.Name);
			}
			return ret;
		}

		public static ArrayList read(ArrayList ret, string iniFile)
		{
			try
			{
				using (StreamReader sr = new StreamReader(iniFile, Encoding.GetEncoding("Shift_JIS")))
				{
					string insLine;
					while ((insLine = sr.ReadLine()) != null)
					{
						ret.Add(insLine);
					}
				}
			}
			catch (Exception ex)
			{
				// On any read error the message goes to the console, and the lines already added
				// stay in ret, which is still returned.
				Console.WriteLine("The file could not be read:");
				Console.WriteLine(ex.Message);
			}
			return ret;
		}


		public static void write(string iniFile, ArrayList ary)
		{
			// Passing false overwrites any existing file instead of appending to it.
			using (StreamWriter outputFile = new StreamWriter(iniFile, false, Encoding.GetEncoding("Shift_JIS"))) {
				for (int i = 0; i < ary.Count; i++) {
					outputFile.WriteLine((string)ary[i]);
				}
			}
		}


	}
}
