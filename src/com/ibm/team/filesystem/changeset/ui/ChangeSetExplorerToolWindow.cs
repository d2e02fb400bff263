using System;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.ui.wpf;
using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.changeset.ui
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
    [Guid("4d37d966-79f6-4c66-a9b8-5e7e6e959ce6")]
    public class ChangeSetExplorerToolWindow : WpfToolWindowPane
    {
        private ChangeSetExplorerView changeSetExplorerControl;

        /// <summary> 
        /// Standard constructor for the tool window.
        /// </summary>
        public ChangeSetExplorerToolWindow() :
            base(null)
        {
            // Set the window title reading it from the singleton resource file.            
            this.Caption = ChangeSetExplorerResources.ToolWindowTitle;

            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16
            this.BitmapResourceID = 503;
            // Index 1 selects the second 16x16 image in the bitmap strip.
            this.BitmapIndex = 1;

            // This is the user control hosted by the tool window; Note that, even if this class implements IDispose, 
            // we are not calling Dispose on this object. This is because ToolWindowPane calls Dispose on 
            // the object returned by the Content property.
            this.changeSetExplorerControl = new ChangeSetExplorerView();
            // The control raises CaptionSet so the view can retitle the tool window frame.
            this.changeSetExplorerControl.CaptionSet += new EventHandler<CaptionArgs>(changeSetExplorerControl_CaptionSet);

            base.Content = changeSetExplorerControl;
        }

        /// <summary>
        /// This property returns the handle to the user control that should
        /// be hosted in the Tool Window.
        /// </summary>
        public ChangeSetExplorerView UserControl
        {
            get
            {
                return this.changeSetExplorerControl;
            }
        }

        void changeSetExplorerControl_CaptionSet(object sender, CaptionArgs e)
        {
            this.Caption = e.Input;
        }

		public override void OnToolWindowCreated() {
			base.OnToolWindowCreated();
			// Provider is static, so it holds the service provider of the most recently created
			// tool window and stays null until one has been created.
			Provider = this.Package as System.IServiceProvider;
		}

		public static System.IServiceProvider Provider { get; private set; }
	}
}
