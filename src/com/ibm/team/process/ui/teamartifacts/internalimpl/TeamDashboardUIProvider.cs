using com.ibm.team.process.ui.teamdashboard.view;
namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
	using com.ibm.team.process.ui.teamdashboard;

	/// <summary>
	/// This class provides the implementation for com.ibm.team.process.ui.teamdashboard.ITeamDashboardUIProvider
	/// </summary>
	internal class TeamDashboardUIProvider : ITeamDashboardUIProvider
	{
		/// <summary>
		/// The package builds and owns the dashboard window and view; this class only forwards to
		/// them.
		/// </summary>
		private readonly TeamArtifactPackage package;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="package">current package instance</param>
		public TeamDashboardUIProvider(TeamArtifactPackage package)
		{
			this.package = package;
		}

		/// <summary>
		/// This method provides toll window for Team dashboard
		/// </summary>
		/// <returns> Dashboard tool window</returns>
		public TeamDashboardToolWindow GetToolWindow()
		{
			return package.GetTeamDashboardToolWindow();
		}

		/// <summary>
		/// This method provides team dashboard view
		/// </summary>
		/// <returns> dashboard view</returns>
		public TeamDashboardUserControl GetTeamDashboardView()
		{
			// Comes from the package, not from the tool window returned by GetToolWindow.
			return package.GetTeamDashboardView();
		}
	}

}
