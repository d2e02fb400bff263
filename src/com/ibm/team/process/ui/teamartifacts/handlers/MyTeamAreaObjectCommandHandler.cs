using com.ibm.team.process.ui.teamartifacts;
namespace com.ibm.team.process.ui.teamartifacts.handlers
{
	using com.ibm.team.process.common.wrapper;
	using com.ibm.team.process.ui.teamartifacts;
	using com.ibm.team.process.ui.utils;
	using com.ibm.team.process.ui.internalimpl;
	using System.Windows;
	using System.Windows.Input;

	/// <summary>
	/// Handles the command for the <see cref="TeamAreaWrapper"/>
	/// </summary>
	internal class MyTeamAreaObjectCommandHandler
	{
		/// <summary>
		/// Constructs and returns the <see cref="CommandBinding"/> instance
		/// </summary>
		/// <returns>CommandBinding instance</returns>
		public static CommandBinding CreateOpenTeamAreaCommandBinding()
		{
			// The Open command is enabled only for a TeamAreaWrapper parameter, so the cast in the
			// executed handler is not null.
			return new CommandBinding(TeamArtifactCommands.OpenTeamAreaInWebUI, CmdExecuted_Open, CmdCanExecute_Open);
		}

		/// <summary>
		/// Command executed handler for Open command
		/// </summary>
		private static void CmdExecuted_Open(object sender, ExecutedRoutedEventArgs e)
		{
			WebUtil.OpenTeamAreaEditor(e.Parameter as TeamAreaWrapper);
		}

		private static void CmdCanExecute_Open(object sender, CanExecuteRoutedEventArgs e)
		{
			// Other parameter types, and null, keep the command disabled.
			e.CanExecute = e.Parameter is TeamAreaWrapper;
		}

		#region RefreshTeamArea

		/// <summary>
		/// Creates and returns the Command binding instance for the refreshing Team Area tree.
		/// </summary>
		/// <returns>CommandBinding instance</returns>
		public static CommandBinding CreateRefreshTeamAreaCommandBinding()
		{
			return new CommandBinding(TeamArtifactCommands.RefreshTeamArea, CmdExecuted_RefreshTeamArea, CmdCanExecute_RefreshTeamArea);
		}

		/// <summary>
		/// Refreshes team area for the given selected team area tree item
		/// </summary>
		private static void CmdExecuted_RefreshTeamArea(object sender, ExecutedRoutedEventArgs e)
		{
			// get the custom tree view (tree)
			foundation.ui.CustomTreeView treeView = e.Parameter as foundation.ui.CustomTreeView;
			// A parameter that is not a CustomTreeView, or a selection that is not a TATreeItem,
			// makes the command do nothing.
			if (treeView != null)
			{
				TATreeItem selectedTreeItem = treeView.SelectedItem as TATreeItem;
				if (selectedTreeItem != null)
				{
					// clear the children
					selectedTreeItem.Clear();

					// add pending
					foundation.ui.PendingChildrenComputer pc = new foundation.ui.PendingChildrenComputer(treeView.Dispatcher);
					// Children are cleared first so the refresh does not append to the old ones;
					// the pending marker then shows while they load.
					MyTeamAreasManager.Instance.AddTeamAreaItemChildren(selectedTreeItem);
					pc.StartPendingChildrenComputation(selectedTreeItem, null);
				}
			}
		}

		private static void CmdCanExecute_RefreshTeamArea(object sender, CanExecuteRoutedEventArgs e)
		{
			// Always enabled; the executed handler deals with a missing tree or selection.
			e.CanExecute = true;
		}
		#endregion
	}
}
