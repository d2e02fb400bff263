using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;


using com.ibm.team.scm.common;
using com.ibm.team.process.ui.utils;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Forms;


namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    public partial class GraphicalBaselineOverviewControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The Graphical Baseline Input Data.
        /// </summary>
        public GraphicalBaselineInput Input { get; private set; }

        private GraphicalBaselineEditViewController controller;
        private System.Windows.Forms.WebBrowser WebBrowser
        {
            get { return this.GraphicalBaseline.WebBrowser; }
        }


        public GraphicalBaselineOverviewControl( GraphicalBaselineEditViewController controller )
        {
            this.controller = controller;
            this.InitializeComponent();
        }

        public void SetInput( GraphicalBaselineInput newInput )
        {
            Input = newInput;
            // Removing before adding keeps repeated SetInput calls from attaching the handlers
            // twice. Removing a handler that isn't attached does nothing.
            GraphicalBaseline.Navigating -= new WebBrowserNavigatingEventHandler( webBrowser_Navigating );
            GraphicalBaseline.Navigating += new WebBrowserNavigatingEventHandler( webBrowser_Navigating );
            GraphicalBaseline.Navigated -= new WebBrowserNavigatedEventHandler( webBrowser_Navigated );
            GraphicalBaseline.Navigated += new WebBrowserNavigatedEventHandler( webBrowser_Navigated );

            // Dispatcher.CurrentDispatcher belongs to the calling thread, so SetInput should run
            // on the UI thread that owns the browser.
            ScriptingMediatorObject smo = new ScriptingMediatorObject(
                this.Input, this.WebBrowser,
                Dispatcher.CurrentDispatcher );
            GraphicalBaseline.SetScriptingMediator( smo );

            string url = controller.FormURL( newInput, false );
            RTCTrace.Msg( TraceLevel.Info, "History Graph navigating to : "
           + url );
            GraphicalBaseline.SetWebUrl(
                Input.Repository.ConnectionInfo.RepositoryURI, url );
        }

        /// <summary>
        /// Handles navigation attempts in the embedded browser control.
        /// </summary>
        /// <remarks>
        /// Typically, the first navigation is to the /ShowGraphicalBaselines... 
        /// servlet URL, or the user may load a 
        /// particular history graph from saved preferences. 
        /// Such navigation proceeds; any other clicked link is passed to
        /// Process UI as usual.
        /// </remarks>
        void webBrowser_Navigating(object sender,
            System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            String url = e.Url.AbsoluteUri;
            String startUpURL =
                Input.Repository.ConnectionInfo.RepositoryURI +
                "ShowGraphicalBaselines";
            // Graph page URLs, including ones carrying a saved view in the fragment, load in
            // place.
            if ( url.StartsWith( startUpURL ) )
            {
                return;
            }

            RTCTrace.Msg( TraceLevel.Info,
                "History Graph navigation requested to : " + url );
            if ( DisplayMessageIfNotLoggedIn() == false )
            {
                OpenArtifactUtil.OpenArtifact( sender as DependencyObject, url );
            }

            // Every other navigation is cancelled, even when the user is not logged in, so the
            // embedded page never leaves the graph.
            e.Cancel = true;
        }

        /// <summary>
        /// As the control navigates to a new URL, current graph is updated,
        /// if the URL is a new version of the main Graphical Baseline editor
        /// </summary>
        void webBrowser_Navigated(object sender,
            System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            String url = e.Url.AbsoluteUri;
            String startUpURL =
                Input.Repository.ConnectionInfo.RepositoryURI +
                "ShowGraphicalBaselines";
            // Only graph URLs update the stored view. Their fragment holds the component, the
            // context ids and any extra parameters.
            if ( url.StartsWith( startUpURL ) )
            {
                controller.UpdateHistoryGraph( e.Url.ToString() );
            }
        }

        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn( null, this.Input.Repository );
        }
    }
}
