namespace com.ibm.team.foundation.ui.annotation
{
	using System.Collections.Generic;

	using Microsoft.VisualStudio.TextManager.Interop;
	using Microsoft.VisualStudio.Shell.Interop;

	/// <summary>
	/// Callback Handler Interface to get callback when a marker is clicked.
	/// </summary>
	public interface IMarkerClickCallbackHandler
	{
		/// <summary>
		/// Callback method to invoke when a marker is clicked with the mouse.
		/// The parameter is same as what is returned by "AnnotateFile"
		/// </summary>
		/// <param name="marker">IMarkerElement</param>
		void HandleCallBack(IMarkerElement marker);
	}

	/// <summary>
	/// Class represent a marker element, it have snapshot id.
	/// </summary>
	public interface IMarkerElement
	{
		/// <summary>
		/// This element is the only data a click handler receives about a marker, so this id is
		/// what it can act on.
		/// </summary>
		string GetElementId();
	}

	/// <summary>
	/// Class that provide annotate service
	/// </summary>
	public interface IAnnotationServiceProvider
	{	
		/// <summary>
		/// Returns the number of lines that have markers.
		/// </summary>
		/// <param name="textView">IvsTextView</param>
		/// <param name="windowFrame">IVsWindowFrame</param>
		/// <param name="blames">List of strings to be displayed for marker</param>
		/// <param name="callbackHandler">CallbackHandler for mouse clicking event on markers</param>
		int AnnotateFile(IVsTextView textView, IVsWindowFrame windowFrame, IList<string> blames, IMarkerClickCallbackHandler callbackHandler);
	}
}
