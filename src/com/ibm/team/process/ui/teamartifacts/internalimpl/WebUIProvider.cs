using com.ibm.team.process.ui.teamartifacts;
namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
	using System.Collections.Generic;
	using com.ibm.team.process.ui.web;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.core.client;
	using com.ibm.team.foundation.core.utils;

	/// <summary>
	/// This class provides the implementation for com.ibm.team.process.ui.web.IVisualStudioWebUIProvider
	/// </summary>
	public class WebUIProvider : IVisualStudioWebUIProvider, IWebClientUIProvider, SWebUIProvider
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="package"> current package instance</param>
		public WebUIProvider(TeamArtifactPackage package)
		{
			this.package = package;
		}

		#region IVisualStudioWebUIProvider Members

		/// <summary>
		/// This method opens internal Team url or web url in web browser based on the preference
		/// </summary>
		public void OpenWebURL(string webUrl)
		{
			// The preference is read on every call, so changing it applies to the next link that
			// is opened.
			if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
			{
				BrowserUtil.OpenInDefaultBrowser(webUrl);
			}
			else
			{
                CreateNewToolWindow(webUrl);
            }
        }

		#endregion

		#region IWebClientUIProvider Members
		
		/// <summary>
		/// This method opens web test url inside the web browser to display reports. 
		/// </summary>
		public void OpenWebURL(string webUrl, bool testMode)
		{
			// testMode is ignored; this behaves exactly like the single-argument overload.
			if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
			{
				BrowserUtil.OpenInDefaultBrowser(webUrl);
			}
			else
			{
                CreateNewToolWindow(webUrl);
            }
		}

		/// <summary>
		/// This method opens web test url inside the web browser to display reports
		/// </summary>
		public void OpenWebURL(string webUrl, string title, string key)
		{
			if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
			{
				BrowserUtil.OpenInDefaultBrowser(webUrl);
			}
			else
			{
                WebUIToolWindow webUIToolWindow = CreateNewToolWindow(webUrl);
                // Null when the package could not create a window; the title and key are then
                // dropped.
                if (webUIToolWindow != null)
                {
                    webUIToolWindow.Title = title;
                    webUIToolWindow.Key = key;
                }
            }
		}

        /// <summary>
        /// Gets the open web ui tool windows.
        /// </summary>
        /// <returns>the tool windows.</returns>
        public ToolWindowPane[] GetWebUIToolWindows()
        {
            List<ToolWindowPane> toolWindowPaneList = new List<ToolWindowPane>();
            // Indexes below NumWebUIToolWindowsCreated can belong to windows that are closed or
            // disposed, so each one is checked.
            for (int i = 0; i < package.NumWebUIToolWindowsCreated; i++)
            {
                // Passing false does not create a window for an index that has none.
                WebUIToolWindow webUIToolWindow = package.FindToolWindow(typeof(WebUIToolWindow), i, false) as WebUIToolWindow;
                if (webUIToolWindow != null && webUIToolWindow.Frame != null && webUIToolWindow.IsDisposed == false)
                {
                    toolWindowPaneList.Add(webUIToolWindow);
                }
            }

            return toolWindowPaneList.ToArray();
        }

        /// <summary>
        /// Finds the web ui tool window that shows the given url.
        /// </summary>
        /// <param name="webUrl">the url to look for</param>
        /// <returns>the tool window, or null if none shows the url.</returns>
        public WebUIToolWindow FindWebUIToolWindows(string webUrl)
		{
			WebUIToolWindow webUIToolWindowOut = null;

            for (int i = 0; i < package.NumWebUIToolWindowsCreated; i++)
			{
				WebUIToolWindow webUIToolWindow = package.FindToolWindow(typeof(WebUIToolWindow), i, false) as WebUIToolWindow;
				if (webUIToolWindow != null && webUIToolWindow.Frame != null && webUIToolWindow.IsDisposed == false)
				{
					WebUIWFControl webFormCtrl = webUIToolWindow.Window as WebUIWFControl;
					if (webFormCtrl != null)
					{
						// Exact ordinal string comparison, so two forms of the same address get
						// two windows.
						if (webFormCtrl.GetLocalUrl() == webUrl)
						{
							webUIToolWindowOut = webUIToolWindow;
							// The first live window with the url wins, so a url opens only one
							// window.
							break;	
						}
					}
				}
			}

			return webUIToolWindowOut;
		}

		/// <summary>
		/// This method finds or creates a tool window for the url and shows it.
		/// </summary>
		/// <param name="webUrl">the url to be shown</param>
		/// <returns>the tool window showing the url</returns>
		private WebUIToolWindow CreateNewToolWindow(string webUrl)
		{
			// Identify if tool window is already open
            WebUIToolWindow webUIToolWindow = FindWebUIToolWindows(webUrl);
            // Reuses an existing window for the same url instead of opening a duplicate.
            if (webUIToolWindow == null)
            {
                // create a new one
                int newIndex = package.GetNewWebUIToolWindowIndex();
                webUIToolWindow = package.CreateNewWebUIToolWindow(newIndex);
            }

			// Show Tool Window.
			if (webUIToolWindow != null && webUIToolWindow.Frame != null)
			{
				WebUIToolWindow webUIPageViewWindow = webUIToolWindow;
				// The page is reloaded even when an existing window was found.
				webUIPageViewWindow.UpdateElementHost(webUrl);
				package.ShowToolWindow(webUIPageViewWindow);
			}

			// May be a window without a frame, in which case it was not shown.
			return webUIToolWindow;
		}

		#endregion

		/// <summary>
		/// stores TeamArtifact package
		/// </summary>
		private readonly TeamArtifactPackage package;
	}

}
