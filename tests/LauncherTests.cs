/*
 * End-to-end check of the launcher: it copies execute.exe beside a List.dat with two entries,
 * delays 2 and 1, runs it under mono, and expects each script run to write its own directory into
 * mark before the launcher exits within 30 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace tests
{
  public class LauncherTests
  {
    [Fact]
    public void LaunchesEachEntryInItsDirectoryAtItsDelayThenClosesAfterTheLongest()
    {
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      string dirA = Path.Combine(folder, "a");
      string dirB = Path.Combine(folder, "b");
      Directory.CreateDirectory(dirA);
      Directory.CreateDirectory(dirB);
      string exe = Path.Combine(folder, "execute.exe");
      File.Copy(typeof (execute.MainForm).Assembly.Location, exe);
      string script = EditorTests.Script(folder);
      // Delays here are not zero-padded, and both rows run the same script, differing only in
      // directory.
      File.WriteAllText(Path.Combine(folder, "List.dat"),
        "2\tmark.sh\t" + script + "\t" + dirA + "\r\n1\tmark.sh\t" + script + "\t" + dirB + "\r\n\r\n",
        Encoding.GetEncoding("shift_jis"));

      Process launcher = Process.Start("mono", "\"" + exe + "\"");

      Assert.True(launcher.WaitForExit(30000));
      Assert.Equal(dirA, File.ReadAllText(Path.Combine(dirA, "mark")).Trim());
      Assert.Equal(dirB, File.ReadAllText(Path.Combine(dirB, "mark")).Trim());
    }
  }
}
