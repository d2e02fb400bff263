/*
 * Shows a workspace's operation history in an embedded web browser page of the history view. Given
 * an input equal to the current one, LoadResults just refreshes the browser. Otherwise it stores
 * the new operation history input, wires the navigation handler, attaches a scripting mediator and
 * points the browser at the input's URL before activating the page. The navigation handler lets
 * links under the repository's operation history address load in place and sends every other link
 * to the artifact opener, cancelling the embedded navigation.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using diagnostics = System.Diagnostics;
using com.ibm.team.process.ui.utils;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.historyview.usercontrols.embeddedwebui;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    ///     Interaction logic for HistoryViewOperationsPage.xaml
    /// </summary>
    public partial class HistoryViewOperationsPage : UserControl
    {
        public const string GRAPHICAL_BASELINE_PREFIX = "graph";

        public const string OPERATION_HISTORY_URL_PART = "scm/ShowWorkspaceHistory";
        public const string DEBUGNFIREBUG = "?debug=true&firebug=true";

        private readonly HistoryView historyView;

        private OperationHistoryInput input;

        public static IHistoryViewPackage HISTORY_VIEW_PACKAGE = null;
        public IHistoryViewPackage EXPLORER_HISTORY_VIEW_PACKAGE = null;

        public IHistoryViewPackage HistoryViewController
        {
            // When the static package is set, it takes precedence over the per-instance explorer
            // package.
            get { return HISTORY_VIEW_PACKAGE == null ? EXPLORER_HISTORY_VIEW_PACKAGE : HISTORY_VIEW_PACKAGE; }
        }

        public HistoryViewOperationsPage(HistoryView historyView)
        {
            this.historyView = historyView;
            InitializeComponent();
        }

        public void LoadResults(IHistoryInput historyInput, Boolean showEmbeddedProgress)
        {
            // clear the refresh timestamp
            historyView.ClearRefreshTimeStamp();

            // as long as its the same input do an auto refresh
            if (input != null && input.Equals(historyInput))
            {
                // An equal input keeps the existing page and mediator and only reloads the
                // browser.
                OperationHistory.RefreshBrowser();
            }
            else
            {
                // its a fresh input, and navigate to the url
                input = historyInput as OperationHistoryInput;

                // Abort if input is null!
                if (input == null)
                {
                    // Leaving here skips activating the page and setting the timestamp below;
                    // because the stored input is now null, the next call takes this branch again.
                    return;
                }

                // Removing before adding keeps exactly one subscription, however many fresh inputs
                // are loaded.
                OperationHistory.Navigating -= webBrowser_Navigating;
                OperationHistory.Navigating += webBrowser_Navigating;

                EmbeddedScriptingMediator ScriptingMediator = null;
                IScriptingMediatorProvider ScriptingMediatorProvider = ScmClientUIEnvironment.ScriptingMediatorProvider;
                if (ScriptingMediatorProvider != null)
                {
                    ScriptingMediator = ScriptingMediatorProvider.getScriptingMediator(
                         input,
                        OperationHistory.WebBrowser,
                        Dispatcher.CurrentDispatcher);
                }

                // Without a provider or a mediator, the browser is not pointed at the new input
                // and the page is not activated.
                if (ScriptingMediator == null)
                {
                    return;
                }

                OperationHistory.SetScriptingMediator(ScriptingMediator);
                OperationHistory.SetWebUrl(input.RepositoryURL, input.getURL());
                // The hook lets script in the page call back under the name showOperationHistory,
                // with the current input and this page attached.
                ScriptingMediator.RegisterHook("showOperationHistory",
               new ShowOperationHistoryHook(input, historyView._winHandler, this));
            }

            // Reached after either a refresh or a complete new load, so the refresh timestamp
            // cleared at the start is set again here.
            historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.operations");
            historyView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
            historyView.SetLabelContent(input.Description);
            historyView.UpdateToolbarBackList();
        }

        void webBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            String URL = e.Url.AbsoluteUri;
            // The input is told of every navigation, including those cancelled below.
            input.LocationChanged(URL);

            // Do not hijack the operation history page itself
            var missionControlBaseUrl = input.RepositoryURL + OPERATION_HISTORY_URL_PART;
            // The prefix is the repository URL with the history path appended directly, and only
            // addresses starting with it stay in the embedded browser.
            if (URL.StartsWith(missionControlBaseUrl))
            {
                return;
            }

            // open artifacts in web clients default browser
            RTCTrace.Msg(diagnostics.TraceLevel.Info, "Operation History navigation requested to : "+URL);
            OpenArtifactUtil.OpenArtifact(sender as System.Windows.DependencyObject, URL);
            // Cancelling keeps the embedded browser on the history page while the artifact opens
            // elsewhere.
            e.Cancel = true;
        }
    }
}
