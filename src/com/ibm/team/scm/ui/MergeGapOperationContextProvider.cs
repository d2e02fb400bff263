using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This class acts as a central handler for passing the context between the GapSelectionDialog
	/// and the LoadSplitPaneComponentsControls.
	/// This is a singleton, it're guaranteed that only a single context is onscreen, so it's safe to use from multiple threads.
	/// </summary>
	public class MergeGapOperationContextProvider
	{
		/// <summary>
		/// Shared by every user of the singleton; a new context replaces the previous one for all
		/// readers.
		/// </summary>
		public IMergeGapOperationContext Context { get; set; }

		MergeGapOperationContextProvider()
		{

		}

		/// <summary>
		/// The constructor is private, so this field is the only instance.
		/// </summary>
		public static MergeGapOperationContextProvider Instance = new MergeGapOperationContextProvider();
	}
}
