/*
 * Static helpers. They find the folder of the executing assembly, create a named subfolder under
 * it on demand, list the file names in a folder, and read or write line-based text files in
 * Shift_JIS.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Braderen
{
    public class util
    {
        public util()
        {
        }

        /// <summary>
        /// Creates the subfolder when it does not exist, so the returned path can be used straight
        /// away.
        /// </summary>
        public static string GetAppPath(string str)
        {
            string strApp = GetAppPath();

            string str2 = Path.Combine(strApp, str);
            if (!Directory.Exists(str2))
            {
                Directory.CreateDirectory(str2);
            }
            return str2;
        }

        public static string GetAppPath()
        {
            // The location of the assembly that contains util, not of the process's working
            // directory.
            string exePath = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(exePath);
        }

        public static System.Collections.ArrayList GetFileList(string folderPath)
        {
            System.Collections.ArrayList dt = new System.Collections.ArrayList();

            DirectoryInfo di = new DirectoryInfo(folderPath);
            // Returns bare file names without paths, from the top folder only. A missing folder
            // makes GetFiles throw.
            foreach (FileInfo f in di.GetFiles("*.*"))
            {
                dt.Add(f.Name);
            }

            return dt;
        }

        #region ini file read/write

        /// <summary>
        /// Appends to ret without clearing it and returns that same list. Any exception, a missing
        /// file included, is written to the console, and lines read before it are kept.
        /// </summary>
        public static System.Collections.ArrayList read(System.Collections.ArrayList ret, string iniFile)
        {
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(iniFile, Encoding.GetEncoding("Shift_JIS")))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        ret.Add(line);
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("The file could not be read:");
                System.Console.WriteLine(e.Message);
            }
            return ret;
        }

        public static void write(string iniFile, System.Collections.ArrayList ary)
        {
            // false means overwrite. Each item goes on its own line, and an item that is not a
            // string makes the cast throw.
            using (StreamWriter sw = new StreamWriter(iniFile, false, Encoding.GetEncoding("Shift_JIS")))
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    sw.WriteLine((string)ary[i]);
                }
            }
        }

        #endregion
    }
}
