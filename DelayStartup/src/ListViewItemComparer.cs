/*
 * Sorts ListView rows by the text of one column using String.Compare, so it is meant to be set as
 * a ListView's ListViewItemSorter before Sort is called.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace DelayStartup
{
	//---------------------------------------------------
	// 指定列の文字列の昇順で並び替え
	//---------------------------------------------------
	public class ListViewItemComparer : IComparer
	{
		/// <summary>
		/// This index goes into SubItems, so every row must have that column, or Compare throws.
		/// </summary>
		private int column;

		//---------------------------------------------------
		// コンストラクタ
		//---------------------------------------------------
		public ListViewItemComparer(int col)
		{
			column = col;
		}

		//---------------------------------------------------
		// 比較
		//---------------------------------------------------
		public int Compare(object x, object y)
		{
			// 遅延時間は4桁なので、文字列の順が数値の順になる
			return String.Compare(((ListViewItem)x).SubItems[column].Text, ((ListViewItem)y).SubItems[column].Text);
		}
	}
}
