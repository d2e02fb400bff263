/*
 * Drives the editor window that shows a component's baseline history graph, keyed as "graph" plus
 * the component id. SetEditorData takes a GraphicalBaselineInput and keeps a single
 * HistoryGraphManager, creating it on the first call and updating it on later ones. When the input
 * carries a URL, the graph is updated from it at once. LayoutEditor builds the overview control
 * once, and DisplayInitialEditData hands the input to that control. Saving persists the graph
 * through the manager and clears the dirty flag. SetEditorData and LayoutEditor must run before
 * the methods that read data, graphManager or graphicalBaselineControl.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.graphicalbaseline;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// The controller for the graphical baseline editor window that opens with either the Capture WEbUI URL or the final Graphical Baseline Export WebUI URL
    /// </summary>
    public class GraphicalBaselineEditViewController : RtcEditViewController
    {
        /// <summary>
        /// True when the last GraphicalBaselineInput given to SetEditorData had a non-empty Url;
        /// any other argument leaves it unchanged.
        /// </summary>
        public bool OpenUrlMode { get; private set; }

        public GraphicalBaselineEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId)
            : base(parent, uniqueFileName, uniqueDocumentId, false)
        {
        }

        public override void SetEditorData(object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Entering SetEditorData");
            // An argument that is not a GraphicalBaselineInput sets data to null and skips the
            // block below, so graphManager, EditedArtifactId and OpenUrlMode keep their earlier
            // values.
            data = editorData as GraphicalBaselineInput;
            if (data != null)
            {
                EditedArtifactId = "graph" + data.ComponentId;
                // The manager is built once and reused on later calls, so whatever state it holds
                // carries over across refreshes.
                if (graphManager == null)
                {
                    graphManager = new HistoryGraphManager(data);
                }
                else
                {
                    graphManager.UpdateData(data);
                }
                OpenUrlMode = !string.IsNullOrEmpty(data.Url);
                if (OpenUrlMode)
                {
                    // In URL mode the graph is updated as soon as the input arrives, passing true,
                    // whereas UpdateHistoryGraph below passes false for URLs coming from the
                    // control.
                    graphManager.UpdateHistoryGraph(data.Url, true);
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Exiting SetEditorData");
        }

        public override string GetCaption()
        {
            // Reads data.Label, so SetEditorData must already have received a
            // GraphicalBaselineInput.
            return string.Format(ScmUILibrary_VSResources.GraphicalBaseline_ToolWindow_Title, data.Label);
        }

        public override void RefreshContext(object context)
        {
            // A context that is not a GraphicalBaselineInput arrives as null, which clears data
            // before the control is given its input.
            SetEditorData(context as GraphicalBaselineInput);
            DisplayInitialEditData();
        }

        protected override string EditedArtifactId
        {
            get
            {
                return artifactId;
            }
            set
            {
                artifactId = value;
            }
        }

        protected override void InitializeBeforeLoad()
        {
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the workspace/stream editor");
            if (graphicalBaselineControl == null)
            {
                graphicalBaselineControl = new GraphicalBaselineOverviewControl(this);
            }
            AddToEditWindow(graphicalBaselineControl);
        }

        /// <summary>
        /// Nothing is fetched here; the input reaches this controller through SetEditorData
        /// instead.
        /// </summary>
        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            return null;
        }

        protected override void DisplayInitialEditData()
        {
            graphicalBaselineControl.SetInput(data);
        }

        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Entering RunSaveOperation");
            graphManager.PersistHistoryGraph();
            // The flag is cleared only after PersistHistoryGraph returns, so the editor stays
            // dirty if persisting throws.
            editor.Dirty = false;
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Exiting RunSaveOperation");
            return null;
        }

        internal string FormURL(GraphicalBaselineInput newInput, bool debug)
        {
            return graphManager.FormURL(newInput, debug);
        }

        internal void UpdateHistoryGraph(string localUrl)
        {
            // Save runs only when the manager reports that the graph changed, so an update that
            // changes nothing does not persist again.
            bool updated = graphManager.UpdateHistoryGraph(localUrl, false);
            if (updated)
            {
                Save();
            }
        }

        private GraphicalBaselineOverviewControl graphicalBaselineControl;
        private GraphicalBaselineInput data;
        private HistoryGraphManager graphManager;
        private string artifactId;
    }
}
