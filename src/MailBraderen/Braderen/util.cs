/*
 * Static helpers for locating the application directory, listing files, and reading or writing
 * line-based Shift_JIS text files such as the ini file used by clsIni.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Reflection;

namespace Braderen
{
    public class util
    {
        public util()
        {
        }

        /// <summary>
        /// Returns a subdirectory of the application directory and creates it if it does not exist.
        /// </summary>
        public static string GetAppPath(string str)
        {
            string ret = Path.Combine(GetAppPath(), str);
            if (!Directory.Exists(ret))
            {
                Directory.CreateDirectory(ret);
            }
            return ret;
        }
        /// <summary>
        /// appPath
        /// </summary>
        /// <returns>-appPathString</returns>
        public static string GetAppPath()
        {
            // This is the folder of the running assembly's file, not the current working
            // directory.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// 指定ディレクトリのファイルリストを得る
        /// </summary>
        public static ArrayList GetFileList(string str)
        {
            // Only file names are returned, not full paths. GetFiles throws when the directory
            // does not exist.
            ArrayList ary = new ArrayList();
            DirectoryInfo di = new DirectoryInfo(str);
            foreach (FileInfo air in di.GetFiles("*.*"))
            {
                ary.Add(air.Name);
            }
            return ary;
        }

        /// <summary>
        /// SJISテキストファイルを読み、UNICODE文字列の配列として返す
        /// </summary>
        /// <returns>tango配列</returns>
        public static ArrayList read(ArrayList ret, String iniFile)
        {
            // Appends to the list passed in rather than replacing it. Any error is printed to the
            // console and swallowed, so the caller gets whatever lines were read before the
            // failure.
            try
            {
                using (StreamReader sr = new StreamReader(iniFile, Encoding.GetEncoding("Shift_JIS")))
                {
                    {
                        String line;
                        // Read lines from the file until the end of
                        // the file is reached.
                        while ((line = sr.ReadLine()) != null)
                        {
                            ret.Add(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Let the user know what went wrong.
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// UNICODE文字列配列をSJISテキストファイルに書き込む
        /// </summary>
        public static void write(String iniFile, ArrayList ary)
        {
            // Overwrites the file, since append is false. Each entry becomes one line, and a null
            // entry is written as an empty line.
            using (StreamWriter sr = new StreamWriter(iniFile, false, Encoding.GetEncoding("Shift_JIS")))
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    sr.WriteLine((string)(ary[i]));
                }
            }
        }

    }
}
