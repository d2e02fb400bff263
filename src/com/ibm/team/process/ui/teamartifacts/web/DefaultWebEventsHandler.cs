#pragma warning disable 1591

namespace com.ibm.team.process.ui.teamartifacts.web
{

	using System;
	using System.Diagnostics;
using Microsoft.VisualStudio.Shell;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.process.ui.events;
	using com.ibm.team.process.ui.utils;
	using com.ibm.team.process.ui.web;


	/// <summary>
	/// This class handles clicks on links in the web browser and opens the clicked artifact.
	/// </summary>
	public class DefaultWebEventsHandler
	{
		/// <summary>
		/// Null when the SWebUIProvider service cannot be found or does not implement
		/// IVisualStudioWebUIProvider.
		/// </summary>
		private readonly IVisualStudioWebUIProvider webUIProvider;

		/// <summary>
		/// Constructor
		/// </summary>
		public DefaultWebEventsHandler()
		{
			// Get service.
			webUIProvider = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SWebUIProvider)) as IVisualStudioWebUIProvider;

			// Add event listener.
            WebBrowserEventMediator.DefaultInstance.AddClickListener(WebBrowserProcessLinkClicked, new DefaultKeyMatcher());

		}

		/// <summary>
		/// This is the event handler for the web browser click event which gets the clicked URL.
		/// </summary>
		private void WebBrowserProcessLinkClicked(object sender, WebBrowserEventArgument e)
		{
			// A missing or relative href is only traced as a warning.
			Uri webUrl;
			if (!Uri.TryCreate(e.Href, UriKind.Absolute, out webUrl))
			{
				RTCTrace.Msg(TraceLevel.Warning, "DefaultWebEventsHandler::WebBrowserProcessLinkClicked : invalid url - " + e.Href);
				return;
			}
			OpenWebURL(webUrl);
		}

		/// <summary>
		/// This method opens the artifact for the given url.
		/// </summary>
		/// <param name="webUrl">the url to be opened</param>
		public void OpenWebURL(Uri webUrl)
		{
			// Failures while opening are only traced as a warning, so a bad link never reaches the
			// browser control as an exception.
			try
			{
				string webUrlStr = webUrl.AbsoluteUri;

                // Always passes null as the first argument, so no owner is given for the artifact.
                OpenArtifactUtil.OpenArtifact(null, webUrlStr);
            }
            catch (Exception e1)
			{
				RTCTrace.Msg(TraceLevel.Warning, "DefaultWebEventsHandler::OpenWebURL : error - " + e1);
			}
		}
	}

}

#pragma warning restore 1591
