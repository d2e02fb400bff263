using com.ibm.team.process.ui.teamdashboard.view;
namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
	using System.ComponentModel.Design;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.editors;
	using com.ibm.team.process.ui.teamadvisor;
using Microsoft.VisualStudio.Shell;

	using Microsoft.VisualStudio.Shell.Interop;


    /// <summary>
    /// This class provides implementation for com.ibm.team.process.ui.teamadvisor.ITeamAdvisor and 
    /// com.ibm.team.process.ui.teamadvisor.STeamAdvisor
    /// </summary>
    internal class TeamAdvisorProvider : ITeamAdvisor, STeamAdvisor
	{
		/// <summary>
		/// The package builds and owns the advisor tool window; this class only forwards to it.
		/// </summary>
		private readonly TeamArtifactPackage package;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="package">current package instance</param>
		public TeamAdvisorProvider(TeamArtifactPackage package)
		{
			this.package = package;
		}

		/// <summary>
		/// This method provides tool window implementation. 
		/// </summary>
		/// <param name="bringToView">whether the tool window is brought to view</param>
		/// <returns>the team advisor tool window</returns>
		public TeamAdvisorToolWindow GetToolWindow(bool bringToView)
		{
			// bringToView is passed through unchanged.
			return package.GetTeamAdvisorToolWindow(bringToView);
		}
	}

}
