using com.ibm.team.process.ui.teamartifacts;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
	using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;

	using VS = Microsoft.VisualStudio;
	using com.ibm.team.process.ui.feeds;

	/// <summary>
	/// This class holds the package that provides the feeds UI.
	/// </summary>
	public class FeedsUIProvider
	{
		/// <summary>
		/// Stored here but never read by this class.
		/// </summary>
		private TeamArtifactPackage serviceProvider;

		/// <summary>
		/// constructor
		/// </summary>
		public FeedsUIProvider(TeamArtifactPackage serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}
	}

}
