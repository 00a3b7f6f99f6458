/*
 * xUnit tests that drive the editor's MainForm by reflection on its private fields and handlers,
 * each test in its own temporary folder. NewEditor stands in for the load step by setting paths
 * and static arrays. Drive answers the modal dialogs that a click opens, one queued action per
 * dialog on a WinForms timer. Launch tests run a shell script that writes its working directory
 * into a file named mark, and WaitFor polls for that file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using DelayStartup;
using Xunit;

namespace tests
{
	public class EditorTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own fresh folder.
		/// </summary>
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		//---------------------------------------------------
		// Loadの代わりに、Loadが設定する値を設定する
		//---------------------------------------------------
		MainForm NewEditor()
		{
			Directory.CreateDirectory(folder);
			MainForm form = new MainForm();
			// 並び替えとフォーカスにはListViewのハンドルが要る（表示時と同じ）
			Assert.NotEqual(IntPtr.Zero, List(form).Handle);
			Set(form, "curdir", folder);
			Set(form, "datname", folder + "\\List.dat");
			Set(form, "execname", folder + "\\execute.exe");
			Set(form, "item", new string[4]);
			// These arrays and the count are static and shared by every MainForm, so each new
			// editor resets them to empty and zero.
			MainForm.sDelay    = new string[300];
			MainForm.sFileName = new string[300];
			MainForm.sFullPath = new string[300];
			MainForm.sDir      = new string[300];
			MainForm.iCnt      = 0;
			return form;
		}

		/// <summary>
		/// Get, Set and Call reach only non-public instance members; a misspelt name makes GetField
		/// or GetMethod return null, and the next call then throws NullReferenceException.
		/// </summary>
		static object Get(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
		}

		static void Call(object o, string name, params object[] args)
		{
			o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
		}

		static void Click(object o, string name)
		{
			// Handlers take (sender, EventArgs), and the sender is passed as null.
			Call(o, name, null, EventArgs.Empty);
		}

		static ListView List(MainForm form)
		{
			return (ListView)Get(form, "lvList");
		}

		/// <summary>
		/// Joins each row's four cells with '|' and the rows with newlines, so an empty list gives
		/// "".
		/// </summary>
		static string Rows(MainForm form)
		{
			List<string> rows = new List<string>();
			foreach(ListViewItem row in List(form).Items)
			{
				rows.Add(row.SubItems[0].Text + "|" + row.SubItems[1].Text + "|" + row.SubItems[2].Text + "|" + row.SubItems[3].Text);
			}
			return string.Join("\n", rows);
		}

		//---------------------------------------------------
		// 開いたダイアログ（EditForm、MessageBox）を順に一手ずつ操作する
		//---------------------------------------------------
		static void Drive(Action open, params Action<Form>[] steps)
		{
			// The timer keeps ticking inside the nested message loop of any modal dialog that
			// open() shows. Each tick hands the topmost open form the next step, and BeginInvoke
			// posts it so it runs after the tick handler returns. Steps are used one per 300 ms
			// tick, and once the queue is empty the ticks do nothing.
			Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 300;
			timer.Tick += delegate
			{
				if(queue.Count > 0)
				{
					Form top = Application.OpenForms[Application.OpenForms.Count - 1];
					Action<Form> step = queue.Dequeue();
					top.BeginInvoke((Action)delegate { step(top); });
				}
			};
			timer.Start();
			open();
			timer.Stop();
		}

		/// <summary>
		/// Builds a step that fills the delay, and the full path unless it is null, then presses
		/// OK; with an invalid delay the EditForm stays open and a message box appears over it.
		/// </summary>
		static Action<Form> EditOK(string delay, string fullPath)
		{
			return delegate(Form f)
			{
				((TextBox)Get(f, "txtDelay")).Text = delay;
				if(fullPath != null)
				{
					((TextBox)Get(f, "txtFullPath")).Text = fullPath;
				}
				Click(f, "cmdOK_Click");
			};
		}

		internal static string Script(string dir)
		{
			string script = Path.Combine(dir, "mark.sh");
			// The script writes pwd into mark, a relative path, so the file appears in whichever
			// working directory it was started in; chmod makes it runnable by path.
			File.WriteAllText(script, "#!/bin/sh\npwd > mark\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			return script;
		}

		static bool WaitFor(string path)
		{
			// Polls up to 300 times, 100 ms apart, for about 30 seconds, and returns false if the
			// file never appears.
			for(int i = 0; i < 300 && !File.Exists(path); i++)
			{
				System.Threading.Thread.Sleep(100);
			}
			return File.Exists(path);
		}

		[Fact]
		public void OpensListSortedByDelayAndSavesItBack()
		{
			MainForm form = NewEditor();
			Encoding sjis = Encoding.GetEncoding("shift_jis");
			// Rows are out of delay order and written in Shift_JIS with CRLF and a trailing blank
			// line, so the test checks that loading decodes the Japanese name and yields three
			// rows.
			File.WriteAllText(Path.Combine(folder, "List.dat"),
				"0300\tc.exe\tC:\\c.exe\tC:\\\r\n0010\t日本語.exe\tC:\\b\\日本語.exe\tC:\\b\r\n0120\ta.exe\tC:\\a\\a.exe\tC:\\a\r\n\r\n", sjis);

			Call(form, "loadData");
			// Zero-padded delays make text order match numeric order: 0010 < 0120 < 0300.
			List(form).ListViewItemSorter = new ListViewItemComparer(0);
			List(form).Sort();
			Assert.Equal("0010|日本語.exe|C:\\b\\日本語.exe|C:\\b\n0120|a.exe|C:\\a\\a.exe|C:\\a\n0300|c.exe|C:\\c.exe|C:\\", Rows(form));

			// 書き込めないと、メッセージを出して閉じない
			bool failed = false;
			// Holding the file open with FileShare.Read blocks writing, so OK should show an error
			// box; the step records that a dialog appeared and dismisses it.
			using(new FileStream(Path.Combine(folder, "List.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Drive(() => Click(form, "cmdOK_Click"), f => { failed = true; f.DialogResult = DialogResult.OK; });
			}
			Assert.True(failed);
			Assert.False(form.IsDisposed);

			// With the lock released, OK should save the sorted rows without the blank line and
			// then dispose the form.
			Click(form, "cmdOK_Click");
			Assert.True(form.IsDisposed);
			Assert.Equal(new string[] { "0010\t日本語.exe\tC:\\b\\日本語.exe\tC:\\b", "0120\ta.exe\tC:\\a\\a.exe\tC:\\a", "0300\tc.exe\tC:\\c.exe\tC:\\" },
				File.ReadAllLines(Path.Combine(folder, "List.dat"), sjis));
		}

		[Fact]
		public void DropOfAnExeAddsItsRow()
		{
			MainForm form = NewEditor();
			DataObject data = new DataObject(DataFormats.FileDrop, new string[] { "C:\\Tools\\app.exe" });

			// The current effect starts as None, so the assertion below shows that DragEnter set
			// it to Copy.
			DragEventArgs drag = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);

			// 上を通るだけでは追加しない
			Call(form, "MainForm_DragEnter", form, drag);
			Assert.Equal(DragDropEffects.Copy, drag.Effect);
			Assert.Equal("", Rows(form));

			Call(form, "MainForm_DragDrop", form, drag);
			// The expected row has the default delay 0120, and the file name and folder are split
			// from the dropped path.
			Assert.Equal("0120|app.exe|C:\\Tools\\app.exe|C:\\Tools", Rows(form));
		}

		[Fact]
		public void EditOfTheSelectedRowRefusesADelayThatIsNotANumber()
		{
			MainForm form = NewEditor();
			List(form).Items.Add(new ListViewItem(new string[] { "0010", "a.exe", "C:\\a\\a.exe", "C:\\a" }));
			List(form).Items.Add(new ListViewItem(new string[] { "0120", "b.exe", "C:\\b\\b.exe", "C:\\b" }));
			List(form).FocusedItem = List(form).Items[1];

			bool refused = false;
			// Steps in order: type 12a and press OK, dismiss the message box (recognised because
			// it is not the EditForm), then close the EditForm that is still open, which should
			// leave the rows unchanged.
			Drive(() => Click(form, "cmdEdit_Click"), EditOK("12a", null), f => { refused = !(f is EditForm); f.DialogResult = DialogResult.OK; }, f => f.Close());
			Assert.True(refused);
			Assert.Equal("0010|a.exe|C:\\a\\a.exe|C:\\a\n0120|b.exe|C:\\b\\b.exe|C:\\b", Rows(form));

			Drive(() => Click(form, "cmdEdit_Click"), EditOK("5", null));
			// Delay 5 is stored as 0005, and the list re-sorts so the edited row moves above 0010.
			Assert.Equal("0005|b.exe|C:\\b\\b.exe|C:\\b\n0010|a.exe|C:\\a\\a.exe|C:\\a", Rows(form));
		}

		[Fact]
		public void AddOfAStoreAppGivesARowWithAnEmptyFolder()
		{
			MainForm form = NewEditor();

			// 前回の編集でiChangeが1のまま、キャンセルで閉じても追加しない
			MainForm.iChange = 1;
			Drive(() => Click(form, "cmdAdd_Click"), f => f.Close());
			Assert.Equal("", Rows(form));

			Drive(() => Click(form, "cmdAdd_Click"), EditOK("0120", "Microsoft.Photos"));
			// Only the full path was typed, so the file name and directory columns stay empty.
			Assert.Equal("0120||Microsoft.Photos|", Rows(form));
		}

		[Fact]
		public void DeleteRemovesTheSelectedRowAfterTheConfirmation()
		{
			MainForm form = NewEditor();
			List(form).Items.Add(new ListViewItem(new string[] { "0010", "a.exe", "C:\\a\\a.exe", "C:\\a" }));
			List(form).FocusedItem = List(form).Items[0];

			// Answering No to the confirmation keeps the row, and answering Yes removes it.
			Drive(() => Click(form, "cmdDel_Click"), f => f.DialogResult = DialogResult.No);
			Assert.Equal("0010|a.exe|C:\\a\\a.exe|C:\\a", Rows(form));

			Drive(() => Click(form, "cmdDel_Click"), f => f.DialogResult = DialogResult.Yes);
			Assert.Equal("", Rows(form));
		}

		[Fact]
		public void RegistersAndUnregistersTheLauncherAtSignIn()
		{
			MainForm form = NewEditor();
			string run = @"Software\Microsoft\Windows\CurrentVersion\Run";
			// Makes sure the per-user Run key exists, so OpenSubKey below does not return null.
			Registry.CurrentUser.CreateSubKey(run).Close();

			Click(form, "cmdAddStart_Click");
			// The value is the launcher path in double quotes, taken from execname.
			Assert.Equal("\"" + folder + "\\execute.exe\"", Registry.CurrentUser.OpenSubKey(run).GetValue("BrivodorEldalio_DelayStartup"));

			Click(form, "cmdDelStart_Click");
			Assert.Null(Registry.CurrentUser.OpenSubKey(run).GetValue("BrivodorEldalio_DelayStartup"));
		}

		[Fact]
		public void TestAllSavesTheListAndStartsTheLauncherBesideTheEditor()
		{
			MainForm form = NewEditor();
			// The launcher assembly is copied to the execname path, which the test-all button is
			// expected to start.
			File.Copy(typeof(execute.MainForm).Assembly.Location, Path.Combine(folder, "execute.exe"));
			string script = Script(folder);
			List(form).Items.Add(new ListViewItem(new string[] { "0001", "mark.sh", script, folder }));

			Click(form, "cmdTest_Click");

			Assert.Equal(new string[] { "0001\tmark.sh\t" + script + "\t" + folder }, File.ReadAllLines(Path.Combine(folder, "List.dat")));
			// mark appears in folder only if the script was started with folder as its working
			// directory.
			Assert.True(WaitFor(Path.Combine(folder, "mark")));
		}

		[Fact]
		public void TestOneStartsTheSelectedRowOrSaysItFailed()
		{
			MainForm form = NewEditor();
			bool failed = false;
			// With no row selected, the button must show a message; the step notes that and
			// dismisses it.
			Drive(() => Click(form, "cmdTestOne_Click"), f => { failed = true; f.DialogResult = DialogResult.OK; });
			Assert.True(failed);

			List(form).Items.Add(new ListViewItem(new string[] { "0120", "mark.sh", Script(folder), folder }));
			List(form).FocusedItem = List(form).Items[0];
			Click(form, "cmdTestOne_Click");
			Assert.True(WaitFor(Path.Combine(folder, "mark")));
		}

		[Fact]
		public void WindowPositionIsKeptInDelayStartupDat()
		{
			MainForm form = NewEditor();
			Call(form, "loadString");
			Assert.True(File.Exists(Path.Combine(folder, "DelayStartup.dat")));

			form.Location = new Point(123, 45);
			// Called directly with null arguments; the handler is expected to write the location
			// into DelayStartup.dat.
			Call(form, "MainForm_FormClosing", null, null);

			// A second editor on the same folder reads that file, and PosFunc should move it to
			// the saved point.
			MainForm next = NewEditor();
			Call(next, "loadString");
			Call(next, "PosFunc");
			Assert.Equal(new Point(123, 45), next.Location);
		}
	}
}
