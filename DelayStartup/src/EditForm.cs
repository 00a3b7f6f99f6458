/*
 * Dialog for adding or editing one startup entry: a delay, a file name, a full path and a working
 * directory. It talks to the main window only through static fields on MainForm. iEditMode 1
 * prefills the boxes from those fields, and any other value leaves them empty apart from a delay
 * of 0120. A valid OK writes the values back and sets iChange to 1, and any other way of closing
 * leaves iChange at the 0 set in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace DelayStartup
{
	public class EditForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDelay;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.Label lblFullPath;
		private System.Windows.Forms.Label lblDir;
		private System.Windows.Forms.TextBox txtDelay;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.TextBox txtFullPath;
		private System.Windows.Forms.TextBox txtDir;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;





		#region Windows フォーム デザイナで生成されたコード
		//---------------------------------------------------
		// フォーム デザイナ サポートに必要なメソッドです。
		//---------------------------------------------------
		private void InitializeComponent()
		{
			this.lblDelay = new System.Windows.Forms.Label();
			this.lblFileName = new System.Windows.Forms.Label();
			this.lblFullPath = new System.Windows.Forms.Label();
			this.lblDir = new System.Windows.Forms.Label();
			this.txtDelay = new System.Windows.Forms.TextBox();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.txtFullPath = new System.Windows.Forms.TextBox();
			this.txtDir = new System.Windows.Forms.TextBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDelay
			// 
			this.lblDelay.AutoSize = true;
			this.lblDelay.Location = new System.Drawing.Point(12, 15);
			this.lblDelay.Name = "lblDelay";
			this.lblDelay.Text = "遅延時間";
			// 
			// lblFileName
			// 
			this.lblFileName.AutoSize = true;
			this.lblFileName.Location = new System.Drawing.Point(12, 43);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Text = "ファイル名";
			// 
			// lblFullPath
			// 
			this.lblFullPath.AutoSize = true;
			this.lblFullPath.Location = new System.Drawing.Point(12, 71);
			this.lblFullPath.Name = "lblFullPath";
			this.lblFullPath.Text = "フルパス";
			// 
			// lblDir
			// 
			this.lblDir.AutoSize = true;
			this.lblDir.Location = new System.Drawing.Point(12, 99);
			this.lblDir.Name = "lblDir";
			this.lblDir.Text = "ディレクトリ";
			// 
			// txtDelay
			// 
			this.txtDelay.Location = new System.Drawing.Point(96, 12);
			this.txtDelay.Name = "txtDelay";
			this.txtDelay.Size = new System.Drawing.Size(60, 19);
			this.txtDelay.TabIndex = 0;
			// 
			// txtFileName
			// 
			this.txtFileName.Location = new System.Drawing.Point(96, 40);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.Size = new System.Drawing.Size(400, 19);
			this.txtFileName.TabIndex = 1;
			// 
			// txtFullPath
			// 
			this.txtFullPath.Location = new System.Drawing.Point(96, 68);
			this.txtFullPath.Name = "txtFullPath";
			this.txtFullPath.Size = new System.Drawing.Size(400, 19);
			this.txtFullPath.TabIndex = 2;
			// 
			// txtDir
			// 
			this.txtDir.Location = new System.Drawing.Point(96, 96);
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new System.Drawing.Size(400, 19);
			this.txtDir.TabIndex = 3;
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(340, 128);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 23);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "OK";
			this.cmdOK.UseVisualStyleBackColor = true;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(421, 128);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "キャンセル";
			this.cmdCancel.UseVisualStyleBackColor = true;
			// 
			// EditForm
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(508, 163);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.txtDir);
			this.Controls.Add(this.txtFullPath);
			this.Controls.Add(this.txtFileName);
			this.Controls.Add(this.txtDelay);
			this.Controls.Add(this.lblDir);
			this.Controls.Add(this.lblFullPath);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.lblDelay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "編集";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion






		//---------------------------------------------------
		// コンストラクタ
		//---------------------------------------------------
		public EditForm()
		{
			InitializeComponent();

			// OK以外で閉じたときは変更なし
			MainForm.iChange = 0;

			// 編集モード
			if(MainForm.iEditMode == 1)
			{
				txtDelay.Text    = MainForm.strDelay;
				txtFileName.Text = MainForm.strFileName;
				txtFullPath.Text = MainForm.strFullPath;
				txtDir.Text      = MainForm.strDir;
			}
			// 新規モード（ストアアプリはディレクトリが空）
			else{
				txtDelay.Text    = "0120";
			}
		}






		//---------------------------------------------------
		// [OK]
		//---------------------------------------------------
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// 遅延時間は4桁以内の整数（execute.exeはint.Parseで読む）
			if(!Regex.IsMatch(txtDelay.Text, "^[0-9]{1,4}$"))
			{
				MessageBox.Show("遅延時間は4桁以内の数字で入力してください", "Windows遅延起動スタートアップTool");
				return;
			}

			// The value is padded to four digits so the list sorts correctly as text: input "5"
			// parses to 5 and is stored as "0005". The regex allows at most four digits, so the
			// value is at most 9999 and int.Parse cannot overflow.
			MainForm.strDelay    = int.Parse(txtDelay.Text).ToString("0000");
			MainForm.strFileName = txtFileName.Text;
			MainForm.strFullPath = txtFullPath.Text;
			MainForm.strDir      = txtDir.Text;

			MainForm.iChange = 1;
			this.Close();
		}
	}
}
