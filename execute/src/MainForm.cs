/*
 * Reads a tab-separated program list from List.dat beside the executable, shows it in a list view,
 * and launches each row once a one-second timer has ticked as many times as that row's delay. Load
 * fills parallel arrays and starts the timer. Each tick launches the rows that are due and marks
 * them 9999 so they never run again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace execute
{
  public class MainForm : Form
  {
    private IContainer components;
    private System.Windows.Forms.Timer timer1;
    private ListView lvList;
    private ColumnHeader Delay;
    private ColumnHeader FileName;
    private ColumnHeader FullPath;
    private ColumnHeader dir;
    private Label lblStatus;
    private string curdir;
    /// <summary>
    /// sDelay, sFileName, sFullPath, sDir and iDelay hold one row per index up to iCnt, and each is
    /// sized 300 in MainForm_Load.
    /// </summary>
    private string[] sDelay;
    private string[] sFileName;
    private string[] sFullPath;
    private string[] sDir;
    private string datname;
    private int iCnt;
    private string[] item;
    private int[] iDelay;
    /// <summary>
    /// Counts handled ticks, not seconds, so it can fall behind the clock when the sleeps inside a
    /// tick delay later ticks.
    /// </summary>
    private int iTimer;
    private DateTime dt1;
    private DateTime dt2;
    /// <summary>
    /// Set to 1 while a tick runs, so a tick that arrives meanwhile returns at once.
    /// </summary>
    private int iExec;

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (MainForm));
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.lvList = new ListView();
      this.Delay = new ColumnHeader();
      this.FileName = new ColumnHeader();
      this.FullPath = new ColumnHeader();
      this.dir = new ColumnHeader();
      this.lblStatus = new Label();
      this.SuspendLayout();
      this.timer1.Interval = 1000;
      this.timer1.Tick += new EventHandler(this.timer1_Tick);
      this.lvList.Columns.AddRange(new ColumnHeader[4]
      {
        this.Delay,
        this.FileName,
        this.FullPath,
        this.dir
      });
      this.lvList.Location = new System.Drawing.Point(8, 8);
      this.lvList.Name = "lvList";
      this.lvList.Size = new System.Drawing.Size(888, 296);
      this.lvList.TabIndex = 0;
      this.lvList.UseCompatibleStateImageBehavior = false;
      this.lvList.View = View.Details;
      this.Delay.Text = "遅延時間";
      this.Delay.Width = 67;
      this.FileName.Text = "ファイル名";
      this.FileName.Width = 164;
      this.FullPath.Text = "フルパス";
      this.FullPath.Width = 249;
      this.dir.Text = "ディレクトリ";
      this.dir.Width = 364;
      this.lblStatus.AutoSize = true;
      this.lblStatus.Location = new System.Drawing.Point(12, 312);
      this.lblStatus.Name = "lblStatus";
      this.lblStatus.Size = new System.Drawing.Size(21, 12);
      this.lblStatus.TabIndex = 1;
      this.lblStatus.Text = "　　";
      this.AutoScaleDimensions = new SizeF(6f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(904, 333);
      this.Controls.Add(this.lblStatus);
      this.Controls.Add(this.lvList);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Icon = (System.Drawing.Icon) componentResourceManager.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.Name = "MainForm";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Windows遅延起動スタートアップTool";
      this.WindowState = FormWindowState.Minimized;
      this.Load += new EventHandler(this.MainForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    public MainForm() => this.InitializeComponent();

    private void MainForm_Load(object sender, EventArgs e)
    {
      this.iExec = 0;
      this.sDelay = new string[300];
      this.sFileName = new string[300];
      this.sFullPath = new string[300];
      this.sDir = new string[300];
      this.item = new string[4];
      this.iDelay = new int[300];
      this.iCnt = 0;
      this.curdir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
      this.datname = this.curdir + "\\List.dat";
      this.loadData();
      this.dt1 = DateTime.Now;
      this.iTimer = 0;
      this.timer1.Enabled = true;
      try
      {
        Clipboard.SetText("開始");
      }
      catch
      {
      }
    }

    private void loadData()
    {
      try
      {
        using (StreamReader streamReader = new StreamReader(this.datname, Encoding.GetEncoding("shift_jis")))
        {
          string line;
          while ((line = streamReader.ReadLine()) != null)
          {
            // Each line needs four tab-separated fields (delay, file name, full path, working
            // directory), and the delay must parse as an int.
            this.item = line.Split('\t');
            this.sDelay[this.iCnt] = this.item[0];
            this.sFileName[this.iCnt] = this.item[1];
            this.sFullPath[this.iCnt] = this.item[2];
            this.sDir[this.iCnt] = this.item[3];
            this.iDelay[this.iCnt] = int.Parse(this.sDelay[this.iCnt]);
            // iCnt rises only after a whole row is stored. A short line, a bad delay or a 301st
            // line throws into the catch, which drops that row and stops reading, but the earlier
            // rows still show.
            ++this.iCnt;
          }
          streamReader.Close();
        }
      }
      catch
      {
      }
      this.item = new string[4];
      for (int index = 0; index < this.iCnt; ++index)
      {
        this.item[0] = this.sDelay[index];
        this.item[1] = this.sFileName[index];
        this.item[2] = this.sFullPath[index];
        this.item[3] = this.sDir[index];
        this.lvList.Items.Add(new ListViewItem(this.item));
      }
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      if (this.iExec != 0)
        return;
      this.iExec = 1;
      ++this.iTimer;
      this.dt2 = DateTime.Now;
      // Whole seconds since load, used only for display; launches go by iTimer.
      int elapsed = (int) (this.dt2.Subtract(this.dt1).TotalMilliseconds / 1000.0);
      this.Text = elapsed.ToString();
      this.lblStatus.Text = "経過時間: " + elapsed.ToString();
      for (int index = 0; index < this.iCnt; ++index)
      {
        // A row with delay 3 becomes due on the third handled tick; 9999 marks a row already
        // started.
        if (this.iDelay[index] != 9999 && this.iDelay[index] <= this.iTimer)
        {
          this.iDelay[index] = 9999;
          try
          {
            if (!this.sDir[index].Equals(""))
            {
              ProcessStartInfo processStartInfo = new ProcessStartInfo();
              processStartInfo.FileName = this.sFullPath[index];
              processStartInfo.WorkingDirectory = this.sDir[index];
              Process.Start(processStartInfo);
            }
            else
            {
              // With no directory, the path is put on the clipboard and pasted after Ctrl+Esc
              // opens the Start menu, then submitted with Enter. The sleeps give each key time to
              // take effect, and a failure still leaves the row marked as started.
              Clipboard.SetText(this.sFullPath[index]);
              Thread.Sleep(200);
              SendKeys.Send("^{ESC}");
              Thread.Sleep(500);
              SendKeys.Send(" ");
              Thread.Sleep(500);
              SendKeys.Send("{BS}");
              Thread.Sleep(500);
              SendKeys.Send("^v");
              Thread.Sleep(500);
              SendKeys.Send("{ENTER}");
            }
          }
          catch
          {
          }
          Thread.Sleep(500);
          // The form closes once no entry of the list is left waiting for its delay.
          if (Array.FindIndex(this.iDelay, 0, this.iCnt, delay => delay != 9999) == -1)
            this.Close();
        }
      }
      this.iExec = 0;
    }
  }
}
