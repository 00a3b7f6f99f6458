//---------------------------------------------------
// Stand-in for the Windows Script Host's COM interop assembly (IWshRuntimeLibrary), with only the
// members the editor calls: not Windows Script Host itself. CreateShortcut reads the working
// directory of a .lnk file (WORKING_DIR of the Shell Link binary format). Under Mono there is no
// COM: the CLSID activation in MainForm_DragDrop cannot create this class (shared/NOTES.md).
//---------------------------------------------------
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
	public class IWshShell_Class
	{
		//---------------------------------------------------
		// ショートカットを開く
		//---------------------------------------------------
		public object CreateShortcut(string PathLink)
		{
			return new IWshShortcut_Class(PathLink);
		}
	}

	public class IWshShortcut_Class
	{
		public string WorkingDirectory = "";

		//---------------------------------------------------
		// .lnkファイルから作業ディレクトリを読込
		//---------------------------------------------------
		public IWshShortcut_Class(string PathLink)
		{
			using(BinaryReader reader = new BinaryReader(System.IO.File.OpenRead(PathLink)))
			{
				// ShellLinkHeader（76バイト）のLinkFlags
				reader.BaseStream.Seek(20, SeekOrigin.Begin);
				int flags = reader.ReadInt32();
				reader.BaseStream.Seek(76, SeekOrigin.Begin);

				// LinkTargetIDList, LinkInfo を読み飛ばす
				if((flags & 0x01) != 0)
				{
					reader.BaseStream.Seek(reader.ReadUInt16(), SeekOrigin.Current);
				}
				if((flags & 0x02) != 0)
				{
					reader.BaseStream.Seek(reader.ReadUInt32() - 4, SeekOrigin.Current);
				}

				// StringData: NAME_STRING, RELATIVE_PATH, WORKING_DIR の順
				for(int bit = 0x04; bit <= 0x10; bit <<= 1)
				{
					if((flags & bit) == 0)
					{
						continue;
					}
					int count = reader.ReadUInt16();
					string str = ((flags & 0x80) != 0)
						? Encoding.Unicode.GetString(reader.ReadBytes(count * 2))
						: Encoding.Default.GetString(reader.ReadBytes(count));
					if(bit == 0x10)
					{
						WorkingDirectory = str;
					}
				}
			}
		}
	}
}
