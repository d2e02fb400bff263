using com.ibm.team.process.ui.teamartifacts;
namespace com.ibm.team.process.ui.teamartifacts.handlers
{
	using com.ibm.team.process.common.wrapper;
	using com.ibm.team.process.ui.teamartifacts;
	using com.ibm.team.process.ui.utils;
	using System.Windows;
	using System.Windows.Input;

	/// <summary>
	/// Handles the command for the <see cref="ContributorWrapper"/>
	/// </summary>
	internal class ContributorObjectCommandHandler
	{
		/// <summary>
		/// Constructs and returns the <see cref="CommandBinding"/> instance
		/// </summary>
		/// <returns>CommandBinding instance</returns>
		public static CommandBinding CreateOpenUserEditorCommandBinding()
		{
			return new CommandBinding(TeamArtifactCommands.OpenUserEditorInWebUI, CmdExecuted_Open, CmdCanExecute_Open);
		}

		/// <summary>
		/// Command executed handler for Open command
		/// </summary>
		private static void CmdExecuted_Open(object sender, ExecutedRoutedEventArgs e)
		{
            // A null parameter reaches OpenUserEditor only if the command is executed without its
            // can-execute check.
            WebUtil.OpenUserEditor(e.Parameter as ContributorWrapper);
		}

		private static void CmdCanExecute_Open(object sender, CanExecuteRoutedEventArgs e)
		{
			// Other parameter types, and null, keep the command disabled.
			e.CanExecute = e.Parameter is ContributorWrapper;
		}
	}
}
