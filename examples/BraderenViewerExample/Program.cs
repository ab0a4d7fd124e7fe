using System;
using System.Collections;
using BraderenViewer;

namespace BraderenViewerExample
{
    /// <summary>
    /// Reads the shared diary with the viewer's data classes:
    ///   mono bin/BraderenViewerExample.exe password yyyyMM ["yyyy/MM/dd HH:mm:ss"]
    /// lists the month's entries, then prints the chosen entry, its ranking and its period.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            clsIni ini = new clsIni();
            clsRank rank = new clsRank(ini);
            clsData data = new clsData(ini, rank);
            if (args.Length < 2 || data.getPassword() != args[0])
            {
                Console.WriteLine("パスワードが違います");
                return 1;
            }
            rank.setpass(args[0]);
            rank.read(args[0]);
            clsPeriod period = new clsPeriod();
            period.read(args[0]);

            ini.YearCnt = 1;
            data.setMonth(args[1], 1);
            foreach (string rec in data.getList(args[1] + "01", "", "", ""))
            {
                string[] d = util.getDTDT(rec);
                // Types 2 and 3 carry the point and the folder before the text.
                string text = d[5] == null ? d[3] : d[3].Substring(6);
                Console.WriteLine(d[0] + d[1] + " " + d[2] + "  " + text.Replace("\r\n", " "));
            }
            if (args.Length > 2)
            {
                string folder = "", point = "";
                int place = data.getRank(args[2], ref folder, ref point);
                Console.WriteLine();
                Console.WriteLine(data.getData(args[2]));
                Console.WriteLine("ランキング：" + folder + " " + place + "位  " + point);
                Console.WriteLine("期間：" + period.getData(args[2].Substring(0, 10)));
            }
            return 0;
        }
    }
}
