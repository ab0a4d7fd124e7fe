/*
 * Static helpers for decoding stored text, splitting record keys into date parts, finding and
 * listing the program's folders, reading and writing line files, and converting between
 * "yyyy/MM/dd HH:mm:ss" and 14-digit date strings.
 */
using System;
using System.Text;

using System.IO;
using System.Collections;
using System.Reflection;
using Microsoft.VisualBasic;

namespace Braderen
{
    public class util
    {
        //暗号复号
        public static string dec(string pass, string str)
        {
            // Decoding runs in this order: AddP restores the % signs, UnescapeDataString turns %XX
            // sequences into characters, full-width forms become half-width, and each \n becomes
            // \r\n. The result must start with pass; that prefix is removed. Any other result
            // gives an empty string.
            str = AddP(str);          
            str = System.Uri.UnescapeDataString(str);
            // 易读性：标点符号 20150319（1.1.6）
            str = Strings.StrConv(str, VbStrConv.Narrow, 0);
            // 统一换行符 20150703（1.1.7）
            str = str.Replace("\n", "\r\n"); 

            if (str.StartsWith(pass))
            {
                return (str.Substring(pass.Length));
            }
            return ("");
        }

        //p文字列の処理
        public static string AddP(string bbb)
        {
            // A lowercase letter opens a run and is dropped; its alphabet position n (a = 1 … z =
            // 26) is how many % signs the run adds. Inside a run, characters at an odd distance
            // from the letter get a % before them, characters at an even distance are copied, and
            // letters count as plain data. For example, "b4142" gives "%41%42": b sets n = 2, a %
            // goes before each 4, and the final 2 falls outside the run.
            char[] s = bbb.ToCharArray();
            int i;
            int t = -1;
            int start = -1;
            StringBuilder ret = new StringBuilder();
            for (i = 0; i < s.Length; i++)
            {
                if (t == -1)
                {
                    if (s[i] >= 'a' && s[i] <= 'z')
                    {
                        t = i;
                        start = s[i] - 96;
                    }
                    else
                    {
                        ret.Append(s[i]);
                    }
                }
                else
                {
                    if ((i - t) % 2 == 1) //奇数
                    {
                        ret.Append('%');
                        ret.Append(s[i]);
                        start--;
                        if (start == 0)
                        {
                            t = -1;
                            start = -1;
                        }
                    }
                    else
                    {
                        ret.Append(s[i]);
                    }
                }
            }

            return ret.ToString();
        }

        public static string[] getDTDT(string str)
        {
            // Splits a key made of one type character, yyyyMMddHHmmss and a tail. The parts are
            // [0] "yyyy/MM/dd", [1] the day name in parentheses, [2] "HH:mm:ss", [3] the tail, [4]
            // the type, and [5] the tail's first two characters for types 2 and 3, otherwise null.
            // For example, "220150319123456AB" gives "2015/03/19", "12:34:56", "AB", "2", "AB". A
            // key shorter than 15 characters, or one with an impossible date, throws.
            string[] ret = new string[6];
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            string str1 = str;
            ret[4] = str1.Substring(0, 1);
            str1 = str1.Substring(1);
            sb1.Append(str1.Substring(0, 4));
            sb1.Append("/");
            sb1.Append(str1.Substring(4, 2));
            sb1.Append("/");
            sb1.Append(str1.Substring(6, 2));
            string naiyou = sb1.ToString();
            DateTime a = DateTime.ParseExact(naiyou, "yyyy/MM/dd", null);
            string day = "(" + a.ToString("ddd") + ")";
            sb2.Append(str1.Substring(8, 2));
            sb2.Append(":");
            sb2.Append(str1.Substring(10, 2));
            sb2.Append(":");
            sb2.Append(str1.Substring(12, 2));
            ret[0] = sb1.ToString();
            ret[1] = day;
            ret[2] = sb2.ToString();
            ret[3] = str1.Substring(14);
            if (ret[4].Equals("2") || ret[4].Equals("3"))
            {
                ret[5] = str1.Substring(14, 2);
            }
            return ret;
        }

        /// <summary>
        /// 目录不存在时，新建目录
        /// </summary>  
        /// <returns>目录路径</returns>
        public static string GetAppPath(string str)
        {
            // Creates the folder under the program's folder when it is missing, so callers can
            // write to the returned path at once.
            string path = GetAppPath();
            string result = Path.Combine(path, str);

            // 用于存储数据的目录
            if (!System.IO.Directory.Exists(result))
            {
                System.IO.Directory.CreateDirectory(result);
            }
            return result;
        }

        /// <summary>
        /// 获取应用程序启动路径
        /// </summary>  
        /// <returns>路径文件名称"d:\projects\"</returns>
        public static string GetAppPath()
        {
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        // 获取一个目录（不包括子目录）下的文件 20150326 （1.1.6）
        public static ArrayList GetFileList(string str)
        {
            ArrayList list = new ArrayList();
            DirectoryInfo directory = new DirectoryInfo(str);
            // Collects only the names, not the paths, of files directly in the folder.
            foreach (FileInfo file in directory.GetFiles("*.*"))
            {
                list.Add(file.Name);
            }
            return list;
        }


        public static ArrayList read(ArrayList ret, string iniFile, System.Text.Encoding enc)
        {
            // Lines are appended to the caller's list, which is also returned. On a read error the
            // message goes to the console and the lines read so far are kept.
            try // Read in the contents of a file
            {
                using (StreamReader sr = new StreamReader(iniFile, enc))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        ret.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(ex.Message);
            }
            return ret;
        }
        public static void write(string iniFile, ArrayList ary)
        {
            // Write some text to a file 
            using (StreamWriter sw = new StreamWriter(iniFile, false, Encoding.GetEncoding("Shift_JIS")))
            {
                int i;
                for (i = 0; i < ary.Count; i++)
                {
                    // Replaces the file's contents with one Shift_JIS line per entry; each entry
                    // is cast to string.
                    sw.WriteLine( (string)ary[i]);
                }
            }
        }

        public static void delSlash(ref string inDt)
        {
            // Converts only a 19-character value, by fixed positions, e.g. "2015/03/19 12:34:56"
            // becomes "20150319123456". Any other length is left unchanged.
            if (inDt.Length == 19)
            {
                inDt = inDt.Substring(0,4) + inDt.Substring(5,2) + inDt.Substring(8,2) + inDt.Substring(11,2) + inDt.Substring(14,2) + inDt.Substring(17,2);
            }
        }

        public static void addSlash(ref string ymdhms)
        {
            // Does the reverse of delSlash for a 14-character value, e.g. "20150319123456" becomes
            // "2015/03/19 12:34:56". Other lengths are left unchanged.
            if (ymdhms.Length == 14)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ymdhms.Substring(0, 4));
                sb.Append("/");
                sb.Append(ymdhms.Substring(4, 2));
                sb.Append("/");
                sb.Append(ymdhms.Substring(6, 2));
                sb.Append(" ");
                sb.Append(ymdhms.Substring(8, 2));
                sb.Append(":");
                sb.Append(ymdhms.Substring(10, 2));
                sb.Append(":");
                sb.Append(ymdhms.Substring(12, 2));
                ymdhms = sb.ToString();
            }
        }

    }
}
