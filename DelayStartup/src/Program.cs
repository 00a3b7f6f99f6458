/*
 * Editor entry point: runs the message loop on MainForm until that window closes.
 */
using System;
using System.Windows.Forms;

namespace DelayStartup
{
	static class Program
	{
		//---------------------------------------------------
		// アプリケーションのエントリ ポイント
		//---------------------------------------------------
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
