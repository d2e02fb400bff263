/*
 * Tool window pane that hosts a WebUIWFControl browser and keeps its caption in step with the
 * loaded page. The constructor creates the control and hooks both Navigated and DocumentCompleted
 * to UpdateDocumentTitle. When callers set both Title and Key and the current URL contains Key,
 * the caption shows Title; otherwise it shows the page title or the default resource title.
 * UpdateElementHost forwards new URLs to the control.
 */
namespace com.ibm.team.process.ui.web
{
	using System;
	using System.Linq;
	using System.Runtime.InteropServices;

	using com.ibm.team.foundation.ui.wpf;
	using com.ibm.team.process.ui.resources;

	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;

	using System.Windows.Forms;
	using com.ibm.team.process.ui.events;
	using com.ibm.team.process.ui.utils;
	using com.ibm.team.repository.common;
	using com.ibm.team.repository.client;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using com.ibm.team.process.ui.authentication;
	using com.ibm.team.repository.common.exception;
	using mshtml;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.process.ui.data;
	using System.Web;

	/// <summary>
	/// Wpf ToolWindowPane for RTC NET WebUI Provider
	/// </summary>
	[Guid("4DAC1893-E4A5-48A9-A74D-B048DEAA746A")]
	public class WebUIToolWindow : WpfToolWindowPane, Microsoft.VisualStudio.Shell.Interop.IVsDpiAware
	{
		/// <summary>
		/// Created once in the constructor and handed to the host through Window.
		/// </summary>
		private readonly WebUIWFControl webControl = null; 

		public string Title { get; set; }

		public string Key {get;set;}

		/// <summary>
		/// Constructor
		/// </summary>
		public WebUIToolWindow()
			: base(null)
		{
			// Set the window title and bitmap
			this.Caption = WebUtilsResources.WebUIToolWindowTitle;
			this.BitmapResourceID = 301;
			this.BitmapIndex = 5;

			webControl = new WebUIWFControl();
			// Both start null, so the caption comes from the page until a caller sets Title and
			// Key.
			Title = Key = null;
			this.webControl.WebBrowser.DocumentCompleted += this.webBrowser_DocumentCompleted;
			this.webControl.WebBrowser.Navigated += this.WebBrowser_Navigated;
		}

		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			UpdateDocumentTitle();
		}

		private void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			UpdateDocumentTitle();
		}

		/// <summary>
		/// Override to return the Windows Form Control control to be hosted in WPF Windows control
		/// </summary>
		public override IWin32Window Window
		{
			get
			{
				return webControl;
			}
		}

		private void UpdateDocumentTitle()
		{
			if (webControl != null && webControl.WebBrowser != null && !webControl.WebBrowser.IsDisposed)
			{
				if (!String.IsNullOrEmpty(this.Title) && !string.IsNullOrEmpty(this.Key) && !string.IsNullOrEmpty(webControl.WebBrowser.Url.AbsoluteUri) && webControl.WebBrowser.Url.AbsoluteUri.Contains(this.Key))
				{
					this.Caption = this.Title;
				}
				else
				{
					if (webControl.WebBrowser.Document != null)
					{
						// An empty page title falls back to the default resource title rather than
						// leaving the caption blank.
						this.Caption = (webControl.WebBrowser.Document.Title != string.Empty ? webControl.WebBrowser.Document.Title : WebUtilsResources.WebUIToolWindowTitle);
					}
					else
					{
						this.Caption = (webControl.WebBrowser.DocumentTitle != string.Empty ? webControl.WebBrowser.DocumentTitle : WebUtilsResources.WebUIToolWindowTitle);
					}
				}
			}
		}

		/// <summary>
		/// Updates the element host 
		/// </summary>
		/// <param name="webUrl">
		/// Update WebUIWFControl Url
		/// </param>
		public void UpdateElementHost(string webUrl)
		{
			this.webControl.SetWebUrl(webUrl);
		}

		// Retrieve the Url currently loaded in the browser.
		public Uri GetCurrentUriDisplayed()
		{
			return webControl.CurrentUri;
		}
		
		public bool IsDisposed
		{
			get
			{
				// Reports the state of the hosted browser rather than the pane itself; the browser
				// is disposed along with the control.
				return webControl.WebBrowser.IsDisposed;
			}
		}

		public uint Mode
		{
			get
			{
				return 3u;
			}
		}
	}
}
