using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Braderen
{
    static class Program
    {
        [STAThread]
        public static void Main(String[] args)
        {
            // Processes are matched by name, and under Mono by the program file they run. More than
            // one means another instance is running, so none is started.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length + countMono() <= 1)   // 如果进程数为1，则没有重复运行
            {
                Application.Run(new MainForm());
            }
            else
            {
                MessageBox.Show("多重起動はできません。");
            }
        }

        /// <summary>
        /// Under Mono the other copies are named after mono itself; their command lines, read
        /// from /proc, name this program's file.
        /// </summary>
        static int countMono()
        {
            int cnt = 0;
            string exe = Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            foreach (Process p in Process.GetProcesses())
            {
                string cmd = "/proc/" + p.Id + "/cmdline";
                if (p.Id != Process.GetCurrentProcess().Id && File.Exists(cmd)
                    && Array.Exists(File.ReadAllText(cmd).Split('\0'), a => Path.GetFileName(a) == exe))
                    cnt++;
            }
            return cnt;
        }
    }
}
