/*
 * Entry point that runs Form1 unless its constructor has already closed it.
 */
using System;
using System.Windows.Forms;

namespace MiniBraderen
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Form1 f = new Form1();
			if (!f.IsDisposed) Application.Run(f);
		}
	}
}
