/*
 * Hosts a BuildResultsListView inside a tool window pane and keeps the pane's caption in step with
 * the view: the view raises CaptionSet, and the handler copies the supplied text into Caption.
 */
using System;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Event data carrying one caption string, read-only after construction.
    /// </summary>
    public class CaptionArgs : EventArgs
    {
        private String input;
        public CaptionArgs(String input)
        {
            this.input = input;
        }
        public String Input
        {
            get { return input; }
        }
    }
    [System.Runtime.InteropServices.Guid("5b15e747-d4fa-45d4-a21a-60ceb6835278")]
    public class BuildToolWindow : WpfToolWindowPane
    {
        System.Windows.Forms.Integration.ElementHost host;
        private BuildResultsListView buildResultListView;
        public BuildToolWindow()
            : base(null)
        {
            this.Caption = com.ibm.team.build.resources.BuildUIResources.ToolWindowTitle;
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;
            this.buildResultListView = new BuildResultsListView();
            // Subscribing before Content is set means any caption the view raises from then on
            // replaces the default title from resources.
            this.buildResultListView.CaptionSet += new EventHandler<CaptionArgs>(buildResultViewControl_CaptionSet);
            this.Content = buildResultListView;
        }
        public BuildResultsListView UserControl
        {
            get
            {
                return buildResultListView;
            }
        }
        void buildResultViewControl_CaptionSet(object sender, CaptionArgs e)
        {
            this.Caption = e.Input;
        }
    }
}
