using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
	/// <summary>
	/// Orders tree siblings: items that are not JUnitTestTreeViewItem come first, then lower run
	/// order, and ties fall back to comparing names as strings.
	/// </summary>
	public class JUnitTreeViewItemComparer : IComparer<TreeItem>
	{
		public int Compare(TreeItem x, TreeItem y)
		{
			JUnitTestTreeViewItem xItem = x as JUnitTestTreeViewItem;
			JUnitTestTreeViewItem yItem = y as JUnitTestTreeViewItem;

			if (xItem == null && yItem == null)
			{
				return 0;
			}
			else if (xItem == null)
			{
				return -1;
			}

			if (yItem == null)
			{
				return 1;
			}

			int compareResults = xItem.CompareRunOrder(yItem);
			if (compareResults != 0)
			{
				return compareResults;
			}

			// Reached only when run orders match, for example two items without a run order.
			return xItem.Name.CompareTo(yItem.Name);
		}


	}
}
