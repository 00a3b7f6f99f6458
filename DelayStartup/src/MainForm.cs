/*
 * Maintains a list of programs to launch after a delay, where each row holds a delay, a file name,
 * a full path and a working directory. On load the form restores its saved position from
 * DelayStartup.dat, reads the rows from List.dat into the static arrays and then copies them into
 * the list view. Drag-and-drop, the edit dialog and deletion change only the list view until
 * saveData writes it back to List.dat. Rows pass to and from EditForm through the public static
 * fields, and iChange reports whether the dialog made a change. Other buttons add or remove
 * execute.exe in the current user's Run key, start it, or start a single row for testing.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using IWshRuntimeLibrary;

namespace DelayStartup
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lvList;
		private System.Windows.Forms.ColumnHeader Delay;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader FullPath;
		private System.Windows.Forms.Button cmdEdit;
		private System.Windows.Forms.Button cmdDel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAddStart;
		private System.Windows.Forms.Button cmdDelStart;
		private System.Windows.Forms.ColumnHeader dir;
		private System.Windows.Forms.Button cmdTest;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button cmdHelp;
		private System.Windows.Forms.Button cmdAbout;
		private System.Windows.Forms.Button cmdTestOne;
		private System.Windows.Forms.Button cmdAdd;

		/// <summary>
		/// Folder of the entry assembly, set in MainForm_Load; List.dat, DelayStartup.dat,
		/// execute.exe and the help page are all resolved against it.
		/// </summary>
		private string curdir;
		/// <summary>
		/// Saved form position; loadString sets it to 10,10 and then overrides it with the X and Y
		/// elements from DelayStartup.dat when they are present.
		/// </summary>
		int iX;
		int iY;
		/// <summary>
		/// The static fields below are shared with EditForm: editFunc fills them from the focused
		/// row before showing the dialog, and after the dialog closes, iChange == 1 means the
		/// strings hold the row to insert.
		/// </summary>
		public static int iSelect;
		public static int iChange;
		public static string strDelay;
		public static string strFileName;
		public static string strFullPath;
		public static string strDir;

		/// <summary>
		/// Column buffers sized to 300 in MainForm_Load; index i in all four arrays is one row, and
		/// iCnt is the number of rows in use.
		/// </summary>
		public static string[] sDelay;
		public static string[] sFileName;
		public static string[] sFullPath;
		public static string[] sDir;

		/// <summary>
		/// Path of List.dat: one row per line, with four fields separated by tabs, in Shift-JIS
		/// encoding.
		/// </summary>
		string datname;
		public static int    iCnt;

		/// <summary>
		/// Four-slot row buffer that is filled column by column before each ListViewItem is
		/// created; loadData reassigns it, so it must be restored to length four before later
		/// writes.
		/// </summary>
		string[] item;

		/// <summary>
		/// Launcher started by the full test and registered in the Run key.
		/// </summary>
		string execname;

		/// <summary>
		/// Tells EditForm which mode to use: 1 for editing the focused row (editFunc), 0 for a new
		/// entry (cmdAdd_Click).
		/// </summary>
		public static int iEditMode = 0;






		//---------------------------------------------------
		// 終了処理
		//---------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}





		#region Windows フォーム デザイナで生成されたコード
		//---------------------------------------------------
		// フォーム デザイナ サポートに必要なメソッドです。
		// このメソッドの内容をコード エディタで変更しないで
		// ください。
		//---------------------------------------------------
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.lvList = new System.Windows.Forms.ListView();
			this.Delay = new System.Windows.Forms.ColumnHeader();
			this.FileName = new System.Windows.Forms.ColumnHeader();
			this.FullPath = new System.Windows.Forms.ColumnHeader();
			this.dir = new System.Windows.Forms.ColumnHeader();
			this.cmdEdit = new System.Windows.Forms.Button();
			this.cmdDel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAddStart = new System.Windows.Forms.Button();
			this.cmdDelStart = new System.Windows.Forms.Button();
			this.cmdTest = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdHelp = new System.Windows.Forms.Button();
			this.cmdAbout = new System.Windows.Forms.Button();
			this.cmdTestOne = new System.Windows.Forms.Button();
			this.cmdAdd = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lvList
			// 
			this.lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Delay,
            this.FileName,
            this.FullPath,
            this.dir});
			this.lvList.FullRowSelect = true;
			this.lvList.Location = new System.Drawing.Point(12, 28);
			this.lvList.Name = "lvList";
			this.lvList.Size = new System.Drawing.Size(732, 272);
			this.lvList.TabIndex = 0;
			this.lvList.UseCompatibleStateImageBehavior = false;
			this.lvList.View = System.Windows.Forms.View.Details;
			this.lvList.DoubleClick += new System.EventHandler(this.lvList_DoubleClick);
			// 
			// Delay
			// 
			this.Delay.Text = "遅延時間";
			this.Delay.Width = 67;
			// 
			// FileName
			// 
			this.FileName.Text = "ファイル名";
			this.FileName.Width = 164;
			// 
			// FullPath
			// 
			this.FullPath.Text = "フルパス";
			this.FullPath.Width = 249;
			// 
			// dir
			// 
			this.dir.Text = "ディレクトリ";
			this.dir.Width = 220;
			// 
			// cmdEdit
			// 
			this.cmdEdit.Location = new System.Drawing.Point(752, 56);
			this.cmdEdit.Name = "cmdEdit";
			this.cmdEdit.Size = new System.Drawing.Size(159, 23);
			this.cmdEdit.TabIndex = 2;
			this.cmdEdit.Text = "選択行の編集";
			this.cmdEdit.UseVisualStyleBackColor = true;
			this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
			// 
			// cmdDel
			// 
			this.cmdDel.Location = new System.Drawing.Point(752, 112);
			this.cmdDel.Name = "cmdDel";
			this.cmdDel.Size = new System.Drawing.Size(160, 23);
			this.cmdDel.TabIndex = 3;
			this.cmdDel.Text = "選択行の削除";
			this.cmdDel.UseVisualStyleBackColor = true;
			this.cmdDel.Click += new System.EventHandler(this.cmdDel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(748, 340);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(80, 23);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "登録";
			this.cmdOK.UseVisualStyleBackColor = true;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(836, 340);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "キャンセル";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdAddStart
			// 
			this.cmdAddStart.Location = new System.Drawing.Point(12, 312);
			this.cmdAddStart.Name = "cmdAddStart";
			this.cmdAddStart.Size = new System.Drawing.Size(276, 23);
			this.cmdAddStart.TabIndex = 6;
			this.cmdAddStart.Text = "Windowsの起動時に遅延スタートアップを実行する";
			this.cmdAddStart.UseVisualStyleBackColor = true;
			this.cmdAddStart.Click += new System.EventHandler(this.cmdAddStart_Click);
			// 
			// cmdDelStart
			// 
			this.cmdDelStart.Location = new System.Drawing.Point(12, 340);
			this.cmdDelStart.Name = "cmdDelStart";
			this.cmdDelStart.Size = new System.Drawing.Size(276, 23);
			this.cmdDelStart.TabIndex = 7;
			this.cmdDelStart.Text = "Windowsの起動時に遅延スタートアップを実行しない";
			this.cmdDelStart.UseVisualStyleBackColor = true;
			this.cmdDelStart.Click += new System.EventHandler(this.cmdDelStart_Click);
			// 
			// cmdTest
			// 
			this.cmdTest.Location = new System.Drawing.Point(752, 276);
			this.cmdTest.Name = "cmdTest";
			this.cmdTest.Size = new System.Drawing.Size(159, 23);
			this.cmdTest.TabIndex = 8;
			this.cmdTest.Text = "遅延起動の全体テスト実行";
			this.cmdTest.UseVisualStyleBackColor = true;
			this.cmdTest.Click += new System.EventHandler(this.cmdTest_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(790, 12);
			this.label1.TabIndex = 9;
			this.label1.Text = "Windowsの遅延起動スタートアップに登録したいプログラム(*.exeファイル、又はショートカット）をドラッグ＆ドロ" +
    "ップしてください。遅延時間は「選択行の編集」で変更できます";
			// 
			// cmdHelp
			// 
			this.cmdHelp.Location = new System.Drawing.Point(292, 312);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.Size = new System.Drawing.Size(96, 23);
			this.cmdHelp.TabIndex = 10;
			this.cmdHelp.Text = "使い方";
			this.cmdHelp.UseVisualStyleBackColor = true;
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			// 
			// cmdAbout
			// 
			this.cmdAbout.Location = new System.Drawing.Point(292, 340);
			this.cmdAbout.Name = "cmdAbout";
			this.cmdAbout.Size = new System.Drawing.Size(96, 23);
			this.cmdAbout.TabIndex = 11;
			this.cmdAbout.Text = "バージョン情報";
			this.cmdAbout.UseVisualStyleBackColor = true;
			this.cmdAbout.Click += new System.EventHandler(this.cmdAbout_Click);
			// 
			// cmdTestOne
			// 
			this.cmdTestOne.Location = new System.Drawing.Point(752, 84);
			this.cmdTestOne.Name = "cmdTestOne";
			this.cmdTestOne.Size = new System.Drawing.Size(160, 23);
			this.cmdTestOne.TabIndex = 12;
			this.cmdTestOne.Text = "選択行のテスト実行";
			this.cmdTestOne.UseVisualStyleBackColor = true;
			this.cmdTestOne.Click += new System.EventHandler(this.cmdTestOne_Click);
			// 
			// cmdAdd
			// 
			this.cmdAdd.Location = new System.Drawing.Point(752, 28);
			this.cmdAdd.Name = "cmdAdd";
			this.cmdAdd.Size = new System.Drawing.Size(160, 23);
			this.cmdAdd.TabIndex = 14;
			this.cmdAdd.Text = "ストアアプリを手動で追加";
			this.cmdAdd.UseVisualStyleBackColor = true;
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(921, 375);
			this.Controls.Add(this.cmdAdd);
			this.Controls.Add(this.cmdTestOne);
			this.Controls.Add(this.cmdAbout);
			this.Controls.Add(this.cmdHelp);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmdTest);
			this.Controls.Add(this.cmdDelStart);
			this.Controls.Add(this.cmdAddStart);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdDel);
			this.Controls.Add(this.cmdEdit);
			this.Controls.Add(this.lvList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Windows遅延起動スタートアップTool";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion






		//---------------------------------------------------
		// コンストラクタ
		//---------------------------------------------------
		public MainForm()
		{
			InitializeComponent();
		}







		//---------------------------------------------------
		// Formロード時
		//---------------------------------------------------
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			sDelay    = new string[300];
			sFileName = new string[300];
			sFullPath = new string[300];
			sDir      = new string[300];

			item    = new string[4];

			// loadData appends rows starting at iCnt, so the count must start at zero before the
			// file is read.
			iCnt    = 0;

			string strAssembly;
			Assembly myAssembly = Assembly.GetEntryAssembly();
			strAssembly         = myAssembly.Location;
			curdir              = Path.GetDirectoryName(strAssembly);

			datname             = curdir + "\\List.dat";

			execname            = curdir + "\\execute.exe";

			// Order matters: loadString fills iX/iY, PosFunc applies them, and loadData needs the
			// arrays and datname set above.
			loadString();
			PosFunc();
			loadData();

			// 遅延時間の昇順で並び替え
			lvList.ListViewItemSorter = new ListViewItemComparer( 0 );
			this.lvList.Sort();

			// Puts a marker text on the clipboard and clears it 100 ms later; any clipboard
			// failure is ignored so that loading continues.
			try{
				Clipboard.SetText("開始");
				System.Threading.Thread.Sleep(100);
				Clipboard.SetText("");
			}
			catch{}
		}







		//---------------------------------------------------
		// 設定値の読込　
		//---------------------------------------------------
		private void loadString()
		{
			string xmlname       = curdir + "\\DelayStartup.dat";

			iX=10;
			iY=10;

			// When the settings file is missing, the 10,10 defaults stay in effect and saveString
			// creates the file right away, writing the form's Location at that moment because
			// PosFunc has not run yet.
			if(System.IO.File.Exists(xmlname)==true)
			{

				XmlTextReader xmlIn;
				xmlIn = new XmlTextReader(xmlname);
				xmlIn.XmlResolver = null;

				// Each node is checked by LocalName, and ReadString takes the element text, so
				// <X>250</X> sets iX to 250; elements with any other name are skipped.
				while( xmlIn.Read() )
				{
					switch(xmlIn.LocalName)
					{
						case "X"				: 	iX			    = int.Parse(xmlIn.ReadString());
													break;

						case "Y"				: 	iY			    = int.Parse(xmlIn.ReadString());
													break;
					}
				}

				xmlIn.Close();
 
			}
			else{
				iX=10;
				iY=10;

 				saveString();

			}

		}

		//---------------------------------------------------
		// 設定値の保存
		//---------------------------------------------------
		private void saveString()
		{
			string xmlname   = curdir  + "\\DelayStartup.dat";

			// Writes <DelayStartup><X>…</X><Y>…</Y></DelayStartup> in UTF-8, replacing the whole
			// file; loadString reads back the same element names.
			System.Xml.XmlTextWriter xmlOut = new System.Xml.XmlTextWriter(xmlname, new System.Text.UTF8Encoding());
			xmlOut.Formatting = System.Xml.Formatting.Indented;
			xmlOut.WriteStartElement("DelayStartup");

			xmlOut.WriteElementString("X", this.Location.X.ToString());
			xmlOut.WriteElementString("Y", this.Location.Y.ToString());
			xmlOut.WriteEndElement();

			xmlOut.Close();
		}








		//---------------------------------------------------
		// フォーム表示位置へ移動
		//---------------------------------------------------
		private void PosFunc()
		{
			Point p = new Point();
			p.X = iX;
			p.Y = iY;

			this.Location = p;
		}








		//---------------------------------------------------
		// フォーム終了時
		//---------------------------------------------------
		private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The position is kept only when both coordinates are zero or more, so a form closed
			// at X = -1200 on a monitor to the left leaves the last saved position unchanged;
			// Cancel also passes through here.
			if( this.Location.X >= 0 && this.Location.Y >= 0)
			{
				saveString();
			}
		}







		//---------------------------------------------------
		// ドラッグ進入時
		//---------------------------------------------------
		private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(DataFormats.FileDrop) )
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		//---------------------------------------------------
		// ドラッグドロップ時
		//---------------------------------------------------
		private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string[] files;
			string strName;

			string chkName;
			int    len;
			int    idx;

			string name  = "";
			string delay = "";
			string path  = "";
			string dir   = "";

			if( e.Data.GetDataPresent(DataFormats.FileDrop) )
			{
				// Only the first dropped file is used; any other dropped files are ignored.
				files = (string[])e.Data.GetData(DataFormats.FileDrop, false);

				// 実行ファイル
				path = files[0];

				// Default delay for a newly dropped item, which the user can change later through
				// the edit dialog.
				delay = "0120";

				// ファイル名とディレクトリ名の分離
				strName = path;
				if(!strName.Equals(""))
				{
					// Splits at the last backslash, so C:\Apps\tool.exe gives dir C:\Apps and name
					// tool.exe; a path with no backslash leaves both empty.
					idx = strName.LastIndexOf('\\');
					if(idx != -1)
					{
						dir  = strName.Substring(0,idx);
						name = strName.Substring(idx+1);
					}
				}


				// Linkファイルなら作業ディレクトリを取得する
				chkName = files[0].ToLower();
				
				// The match is a substring search on the lowercased path, not an extension check;
				// the stored full path stays the .lnk file itself.
				idx = chkName.IndexOf(".lnk");
				if(idx != -1)
				{
					// Creates the Windows Script Host shell object through COM so that the
					// shortcut's properties can be read.
					IWshShell_Class shell = (IWshShell_Class)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F935DC22-1CF0-11D0-ADB9-00C04FD58A0B")));

					IWshShortcut_Class shortcut;
					shortcut = (IWshShortcut_Class)shell.CreateShortcut(files[0]);

					// 作業ディレクトリを取得
					if(!shortcut.WorkingDirectory.Equals("") )
					{					
						dir  = shortcut.WorkingDirectory;
						// 文字列末尾が"\"なら削除する
						len = dir.Length;
						if( dir.EndsWith("\\") == true )
						{
							// Drops one trailing backslash, so a working directory of C:\Tools\ is
							// stored as C:\Tools; an empty working directory keeps the folder that
							// was split from the path.
							dir = dir.Substring(0, len-1);
						}
					}

				}

				// リストに追加
				item[0] = delay;
				item[1] = name;
				item[2] = path;
				item[3] = dir;
				lvList.Items.Add(new ListViewItem(item));
				iCnt++;

				// 遅延時間の昇順で並び替え
				lvList.ListViewItemSorter = new ListViewItemComparer( 0 );
				this.lvList.Sort();

			}
		}








		//---------------------------------------------------
		// リストデータをファイルへ保存
		//---------------------------------------------------
		private bool saveData()
		{
			string str;
			int i;

			// Row count comes from the list view, not from the loaded count, so rows added or
			// removed since loading are all included.
			iCnt = lvList.Items.Count;

			for( i = 0; i < iCnt; i++)
			{
				sDelay[i]    = lvList.Items[i].SubItems[0].Text;
				sFileName[i] = lvList.Items[i].SubItems[1].Text;
				sFullPath[i] = lvList.Items[i].SubItems[2].Text;
				sDir[i]      = lvList.Items[i].SubItems[3].Text;
			}

			try
			{

			// Passing false overwrites List.dat instead of appending; each line looks like
			// 0120<TAB>tool.exe<TAB>C:\Apps\tool.exe<TAB>C:\Apps, which is the layout loadData
			// splits.
			using(StreamWriter syokiFile = new StreamWriter(datname, false, Encoding.GetEncoding("shift_jis")))
			{

			for (i = 0; i < iCnt; i++)
			{
				str = sDelay[i] + "\t" + sFileName[i] + "\t" + sFullPath[i] + "\t" + sDir[i];
				syokiFile.WriteLine(str);

			}

			syokiFile.Close();
			}
			}

			catch{
				string msg = datname + "の保存に失敗しました";
				MessageBox.Show(msg);
				return false;
			}
			return true;
		
		}






		//---------------------------------------------------
		// ファイルから読込
		//---------------------------------------------------
		private void loadData()
		{
			string str;
			int i;

			try
			{
				// A missing or unreadable file leads to the empty catch below, and the list starts
				// with only the rows read before the failure.
				using(StreamReader syokiFile = new StreamReader(datname, Encoding.GetEncoding("shift_jis")))
				{


					while((str = syokiFile.ReadLine()) != null )
					{
						// Split replaces the shared item buffer with this line's fields, which is
						// why it is rebuilt as a new four-slot array after reading.
						item = str.Split('\t');

						sDelay[iCnt]    = item[0];
						sFileName[iCnt] = item[1];
						sFullPath[iCnt] = item[2];
						sDir[iCnt]      = item[3];
						iCnt++;


					}

					syokiFile.Close();
				}
			}
			catch{}

			// リストに追加
			item = new string[4];
			for(i=0; i < iCnt; i++)
			{
				item[0] = sDelay[i];
				item[1] = sFileName[i];
				item[2] = sFullPath[i];
				item[3] = sDir[i];
				lvList.Items.Add(new ListViewItem(item));
			}

		}









		//---------------------------------------------------
		// [OK]
		//---------------------------------------------------
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// The form closes only after a successful save; Cancel closes without writing
			// List.dat.
			if(saveData())
			{
				this.Close();
			}
		}

		//---------------------------------------------------
		// [キャンセル]
		//---------------------------------------------------
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		//---------------------------------------------------
		// [全件テスト実行]
		//---------------------------------------------------
		private void cmdTest_Click(object sender, System.EventArgs e)
		{
			// Saving first makes List.dat match the visible list before the launcher starts. If the
			// save fails, the launcher is not started.
			if(!saveData())
			{
				return;
			}
			ProcessStartInfo testps = new ProcessStartInfo();
			// Runs execute.exe from the program folder, with that folder as its working directory.
			testps.FileName         = execname;
			testps.WorkingDirectory = curdir;

			Process.Start(testps);
		}

		//---------------------------------------------------
		// [選択行のテスト]
		//---------------------------------------------------
		private void cmdTestOne_Click(object sender, System.EventArgs e)
		{
			string path = "";
			string dir  = "";
			try{

				// With no focused row, FocusedItem is null; the catch below then shows the failure
				// message with an empty path.
				iSelect = lvList.FocusedItem.Index;

				path = lvList.Items[iSelect].SubItems[2].Text;
				dir  = lvList.Items[iSelect].SubItems[3].Text;

				// フルパスを指定してexe実行
				if(!dir.Equals(""))
				{
					ProcessStartInfo testonePs = new ProcessStartInfo();
					testonePs.FileName         = path;
					testonePs.WorkingDirectory = dir;

					Process.Start(testonePs);

				}
				// Windowsストアアプリ実行
				else{

					// Launches by keystrokes through the Start menu: the name is placed on the
					// clipboard, Ctrl+Esc opens Start, a space and a backspace start a search,
					// Ctrl+V pastes the name and Enter runs the match, with 500 ms pauses between
					// steps so each one can take effect in the active window.
					Clipboard.SetText(path);
					System.Threading.Thread.Sleep(500);
					SendKeys.Send("^{ESC}");
					System.Threading.Thread.Sleep(500);
					SendKeys.Send(" ");
					System.Threading.Thread.Sleep(500);
					SendKeys.Send("{BS}");

					System.Threading.Thread.Sleep(500);
					SendKeys.Send("^v");

					System.Threading.Thread.Sleep(500);
					SendKeys.Send("{ENTER}");

				}



			}
			catch{
				string msg = path + "の実行に失敗しました";
				MessageBox.Show(msg);
			}


		}






		//---------------------------------------------------
		// [選択行の編集]ボタン押下時
		//---------------------------------------------------
		private void cmdEdit_Click(object sender, System.EventArgs e)
		{
			editFunc();
		}


		//---------------------------------------------------
		// 編集モードへ
		//---------------------------------------------------
		private void editFunc()
		{
			try{

				iSelect = lvList.FocusedItem.Index;
				strDelay    = lvList.Items[iSelect].SubItems[0].Text;
				strFileName = lvList.Items[iSelect].SubItems[1].Text;
				strFullPath = lvList.Items[iSelect].SubItems[2].Text;
				strDir      = lvList.Items[iSelect].SubItems[3].Text;

				// Cleared before the dialog so that a dialog closed without changes leaves the
				// list untouched.
				iChange     = 0;

				iEditMode = 1; // 編集モード

				EditForm f  = new EditForm(); 
				f.ShowDialog();

				if(iChange == 1)
				{
					// 選択行削除
					lvList.Items.RemoveAt(iSelect);
	
					// 変更行追加
					item[0] = strDelay;
					item[1] = strFileName;
					item[2] = strFullPath;
					item[3] = strDir;
					lvList.Items.Add(new ListViewItem(item));
			
					// 遅延時間の昇順で並び替え
					lvList.ListViewItemSorter = new ListViewItemComparer( 0 );
					this.lvList.Sort();
				}
							
			}
			catch{}
		}






		//---------------------------------------------------
		// [選択行の削除]
		//---------------------------------------------------
		private void cmdDel_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("削除してよろしいですか？", "Windows遅延起動スタートアップTool",  MessageBoxButtons.YesNo);
			// Deletes only after Yes and only when a row has focus; otherwise nothing changes.
			if ( result == DialogResult.Yes && lvList.FocusedItem != null) 
			{ 

				iSelect = lvList.FocusedItem.Index;
				lvList.Items.RemoveAt(iSelect);

				// 遅延時間の昇順で並び替え
				lvList.ListViewItemSorter = new ListViewItemComparer( 0 );
				this.lvList.Sort();
			}
		}



		//---------------------------------------------------
		// ダブルクリックした時
		//---------------------------------------------------
		private void lvList_DoubleClick(object sender, System.EventArgs e)
		{
			editFunc();
		}

		//---------------------------------------------------
		// [Windows起動時に実行する]
		//---------------------------------------------------
		private void cmdAddStart_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Quotes keep a program folder that contains spaces together as one command path
				// in the Run value.
				string data = "\"" + curdir + "\\execute.exe\"";
				// Writes under a fixed value name in the current user's Run key; removing it uses
				// the same name, and failures in both handlers are ignored.
				RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run",true);
				rkey.SetValue("BrivodorEldalio_DelayStartup", data);
				rkey.Close();
			}
			catch{}
		}

		//---------------------------------------------------
		// [Windows起動時に実行しない]
		//---------------------------------------------------
		private void cmdDelStart_Click(object sender, System.EventArgs e)
		{
			try
			{
				RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run",true);
				// DeleteValue throws when the value does not exist; the empty catch makes removing
				// an entry that was never added a no-op.
				rkey.DeleteValue("BrivodorEldalio_DelayStartup");
				rkey.Close();
			}
			catch{}

		}




		//---------------------------------------------------
		// [使い方]
		//---------------------------------------------------
		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			string path = curdir + "\\help\\DelayStartup.htm";
			// Passes the help page path to Process.Start, which opens the page rather than running
			// a program.
			Process.Start(path);

		}


		//---------------------------------------------------
		// [バージョン情報]
		//---------------------------------------------------
		private void cmdAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm about = new AboutForm();
			about.ShowDialog();
		}

		//---------------------------------------------------
		// [ストアアプリを手動で追加]
		//---------------------------------------------------
		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			iEditMode = 0; // 新規モード

			EditForm f  = new EditForm();
			f.ShowDialog();

			// iChange is not cleared here, so this check relies on the value EditForm leaves after
			// this dialog.
			if(iChange == 1)
			{
				item[0] = strDelay;
				item[1] = strFileName;
				item[2] = strFullPath;
				item[3] = strDir;
				lvList.Items.Add(new ListViewItem(item));
			
				// 遅延時間の昇順で並び替え
				lvList.ListViewItemSorter = new ListViewItemComparer( 0 );
				this.lvList.Sort();
			}

		}
	}
}
