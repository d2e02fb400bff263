using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
	/// <summary>
	/// Provides generic access to standard IWorkingCopyItems used by the <see cref="HierarchicalComponentTreeViewer" />.
	/// </summary>
	public interface IHierarchicalWorkingCopy
	{
		/// <summary>The item's name.</summary>
		string Name
		{
			get;
		}

		/// <summary>The item's unique identifier.</summary>
		string ItemId
		{
			get;
		}

		/// <summary>Item's repository.</summary>
		ITeamRepository Repository
		{
			get;
		}

		/// <summary>Whether this item has any subitems.</summary>
		bool HasSubItems
		{
			get;
		}

		/// <summary>A list of this items subitems if any (<see cref="IHierarchicalWorkingCopy" />).</summary>
		List<IHierarchicalWorkingCopy> SubItems
		{
			get;
		}

		/// <summary>
		/// The only settable member, so the tree owner can relink an item under a new parent.
		/// </summary>
		IHierarchicalWorkingCopy ParentItem
		{
			get;
			set;
		}

		/// <summary>
		/// Separate from InCycle: it reports cycles anywhere below this item, not only membership
		/// of one.
		/// </summary>
		bool BranchContainsCycles
		{
			get;
		}

		/// <summary>Whether the user can access this item.</summary>
		bool IsAccessible
		{
			get;
		}

		/// <summary>Whether this item is in a cycle.</summary>
		bool InCycle
		{
			get;
		}

		/// <summary>A reverse ordered list of the item's names listing, up to, but not including this item.</summary>
		string[] AncestorPath
		{
			get;
		}
	}
}
