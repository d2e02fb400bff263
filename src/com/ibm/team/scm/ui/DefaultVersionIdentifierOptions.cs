using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This class is the standard display options for a version identifier
	/// </summary>
	public class DefaultVersionIdentifierOptions : IVersionIdentifierOptions
	{
		private readonly bool _showFullVersionId;

		/// <summary>
		/// This constructor keeps all properties at their default.
		/// Default for ShowFullVersionId is false.
		/// Default for ShowVersionInHistory is true.
		/// Default for ShowVersionInIntermediateHistory is true.
		/// Default for ShowVersionInRepositoryBrowser is true.
		/// </summary> 
		private DefaultVersionIdentifierOptions()
		{
		}

		/// <summary>
		/// Set once by the static constructor, so every caller shares one immutable options object.
		/// </summary>
		private static readonly DefaultVersionIdentifierOptions _instance;

		/// <summary>
		/// If true, the version id decorator can be shown in history
		/// False otherwise.
		/// </summary>
		public bool ShowVersionInHistory { get { return _showVersionInHistory; } set { } }

		/// <summary>
		/// If true, the version id decorator can be shown in intermediate history
		/// False otherwise.
		/// </summary>
		public bool ShowVersionInIntermediateHistory { get { return _showVersionInIntermediateHistory; } set { } }

		/// <summary>
		/// If true, the version id decorator can be shown in the repository browser
		/// False otherwise.
		/// </summary>
		public bool ShowVersionInRepositoryBrowser { get { return _showVersionInRepositoryBrowser; } set { } }

		/// <summary>
		/// If true, the full version numbers are shown.  If false, the version numbers are ellipsed  
		/// </summary>
		public bool ShowFullVersionId { get { return _showFullVersionId; } set { } }

		/// <summary>
		/// These initialisers run before the private constructor body, which is why it can stay
		/// empty and still yield the documented defaults.
		/// </summary>
		private readonly bool _showVersionInHistory = true;
		private readonly bool _showVersionInIntermediateHistory = true;
		private readonly bool _showVersionInRepositoryBrowser = true;

		/// <summary>
		/// Retrieves the singleton instance.
		/// </summary>
		public static DefaultVersionIdentifierOptions Instance { get { return _instance; } }

		/// <summary>
		/// Static constructor to initialize the _instance member variable
		/// </summary>
		static DefaultVersionIdentifierOptions()
		{
			_instance = new DefaultVersionIdentifierOptions();
		}
	}
}
