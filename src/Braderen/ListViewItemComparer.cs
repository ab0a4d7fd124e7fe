/*
 * Orders ListView rows by one column's subitem text in descending order, because Compare passes y
 * before x to string.Compare.
 */
using System.Collections;
using System.Windows.Forms;
namespace Braderen
{
	public class ListViewItemComparer:IComparer
	{
		private int _column;
		public ListViewItemComparer(int col)
		{
			_column=col;
		}
		public int Compare(object x,object y)
		{
			return string.Compare(((ListViewItem)y).SubItems[_column].Text,((ListViewItem)x).SubItems[_column].Text);
		}
	}
}
