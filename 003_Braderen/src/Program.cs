using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Braderen
{
    static class Program
    {
        [STAThread]
        public static void Main(String[] args)
        {
            // Processes are matched by name only. More than one means another instance is running,
            // so none is started.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length <= 1)   // 如果进程数为1，则没有重复运行
            {
                Application.Run(new MainForm());
            }
            else
            {
                MessageBox.Show("多重起動はできません。");
            }
        }
    }
}
