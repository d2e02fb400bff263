/*
 * Contract for opening a port editor for a component under a WPF parent.
 */
using System.Windows;

using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui
{
	public interface IMergeGapOperationContext
	{
		void OpenPortEditor( DependencyObject parent, ComponentWrapper component );
	}
}
