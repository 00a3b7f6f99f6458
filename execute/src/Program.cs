/*
 * Launcher entry point: runs its own MainForm on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace execute
{
  internal static class Program
  {
    [STAThread]
    private static void Main() => Application.Run(new MainForm());
  }
}
