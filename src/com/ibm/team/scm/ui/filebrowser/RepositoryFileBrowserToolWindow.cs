using System;
using System.Runtime.InteropServices;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.filebrowser.resources;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.foundation.ui.wpf;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.filebrowser
{
	/// <summary>
	/// This class implements the tool window exposed by this package and hosts a user control.
	///
	/// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	/// usually implemented by the package implementer.
	///
	/// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
	/// implementation of the IVsWindowPane interface.
	/// </summary>
	[Guid("99d8fe52-bd3c-4555-893f-2ffb0810b210")]
	public class RepositoryFileBrowserToolWindow : WpfToolWindowPane
	{
		private RepositoryBrowserView control;

		/// <summary>
		/// Hosts one RepositoryBrowserView; the pane's Content is set to it, and the view gets a
		/// back reference to this pane.
		/// </summary>
		public RepositoryFileBrowserToolWindow()
			: base(null)
		{
			this.Caption = RepositoryBrowserResources.FILE_BROWSER_TOOL_CAPTION;

			// This is the user control hosted by the tool window; Note that, even if this class implements IDispose, 
			// we are not calling Dispose on this object. This is because ToolWindowPane calls Dispose on 
			// the object returned by the Window property.
			
			this.BitmapResourceID = 504;
			this.BitmapIndex = 1;
			control = new RepositoryBrowserView();
			// File-open requests from the view are routed here because opening a document needs
			// the owning package.
			control.DocumentOpened += new EventHandler<DocumentArgs>(control_DocumentOpened);
			control.LabelContentSet += new EventHandler<LabelContentArgs>(control_LabelContentSet);
            // Set before Content so the view can reach its hosting pane as soon as it is shown.
            control.ParentToolWindowPane = this;
			this.Content = control;
		}

        /// <summary>
        /// Returns the hosted view, or null if none was created.
        /// </summary>
        public RepositoryBrowserView GetFileBrowserView()
        {
            if (control != null)
            {
                return control;
            }
            return null;
        }

       private void control_LabelContentSet(object sender, LabelContentArgs e)
       {
           string caption = RepositoryBrowserResources.FILE_BROWSER_TOOL_CAPTION;
           // An empty message leaves only the base caption, so no trailing " - " appears; a null
           // message would throw here.
           if (e.Message.Length > 0)
           {
               caption = caption + " - " + e.Message;
           }
           this.Caption = caption;
       }

        private void control_DocumentOpened(object sender, DocumentArgs e)
        {
            // Opening uses this pane's Package, so it needs the pane to be sited in a package.
            VsShellUtilities.OpenDocument((IServiceProvider)this.Package, e.FileName);
        }

        public Boolean IsPinned
        {
            get
            {
                // Reports false when no view exists, so an unpinned or missing window may be
                // reused for new input.
                return control != null && control.IsPinned;
            }
        }

        public Boolean HasSameInput(ParmsRepositoryFileBrowser input)
        {
            return control != null && control.HasSameInput(input);
        }

        public bool IsToolWindowDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// The flag is set after base disposal so callers can stop reusing this pane once the shell
        /// has closed it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            IsToolWindowDisposed = true;
        }

	}
}
