/*
 * Exposes the TeamArtifactToolWindow through several service interfaces, each asking the package
 * with FindToolWindow for instance 0 with create set to true. ShowTeamArtifactsToolWindow finds
 * the window and shows its frame. GetToolWindow and GetUIHierarchy return that same window, typed
 * for their interfaces.
 */
using com.ibm.team.process.ui.teamdashboard.view;
using com.ibm.team.process.ui.teamadvisor;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
    using System.ComponentModel.Design;
    using com.ibm.team.process.ui.teamartifacts;
    using com.ibm.team.process.ui.web;
    using com.ibm.team.process.ui.teamdashboard;
    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.ui.editors;
    using Microsoft.VisualStudio.Shell;


    /// <summary>
    /// This class provides the implementation of ITeamArtifactUIProvider
    /// </summary>
    public class TeamArtifactUIProvider : ITeamArtifactUIProvider, STeamArtifactUIProvider, IToolWindowProvider, SToolWindowProvider, IUIHierarchyProvider, SUIHierarchyProvider
	{
		/// <summary>
		/// Package that owns the tool windows; every lookup in this class goes through it.
		/// </summary>
		private readonly TeamArtifactPackage serviceProvider;

		/// <summary>
		/// constructor
		/// </summary>
		public TeamArtifactUIProvider(TeamArtifactPackage serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}

		/// <summary>
		/// This method shows the Team Artifacts tool window .
		/// </summary>
		public void ShowTeamArtifactsToolWindow()
		{
			// When this first lookup returns null, nothing is shown and no error is raised.
			if (serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true) != null)
			{
				var window1 = serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
				if (window1 == null || (window1.Frame == null))
				{
					// Raised when the window or its frame is missing, using the resource message.
					throw new System.Runtime.InteropServices.COMException(com.ibm.team.process.ui.teamartifacts.resources.TeamArtifactsResources.CanNotCreateWindow);
				}
				// Show returns an HRESULT, and ThrowOnFailure turns a failing code into an
				// exception.
				Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window1.Frame).Show());
			}
		}

        /// <summary>
        /// Gets the Tool window which is shown
        /// </summary>
        /// <returns>Tool window</returns>
        public ToolWindowPane GetToolWindow()
        {
            // A null result passes through the cast; a pane of another type would throw
            // InvalidCastException.
            return (TeamArtifactToolWindow)serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
        }

        #region IUIHierarchyProvider
        /// <summary>
        /// Returns uihierarchy
        /// </summary>
        /// <returns> UI hierarchy </returns>
        public IVsUIHierarchy GetUIHierarchy()
        {
            // The window class itself implements IVsUIHierarchy, so the pane is returned as the
            // hierarchy.
            return (TeamArtifactToolWindow)serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
        }
        #endregion

    }

}
