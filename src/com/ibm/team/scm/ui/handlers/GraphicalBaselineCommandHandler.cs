/*
 * Opens a component's baseline history graph, either in an in-app view from a registered provider
 * or as a web URL. The constructors fill the component ID and name, the context IDs and the
 * repository, or else a component name and a ready URL. CreateOperation picks the input and the
 * display route from that state. It does all the work itself and returns no operation.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.commands;

using UIResources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Handler for the graphical baseline command.
    /// </summary>
    public class GraphicalBaselineCommandHandler : OperationCommandHandler
    {
        private string componentId, componentName;
        private ITeamRepository repository;
        /// <summary>
        /// Context IDs for the graph input; every constructor except the one taking a URL adds to
        /// the list, and the Component setter appends one more workspace ID each time it is set.
        /// </summary>
        private System.Collections.Generic.List<string> contextIds = new System.Collections.Generic.List<string>();
        private String url;

        public GraphicalBaselineCommandHandler(ComponentWrapper comp)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            this.componentId = comp.ComponentId;
            this.componentName = comp.ComponentName;
            contextIds.Add(comp.WorkspaceId);
            repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(comp.RepositoryURL);
            base.OperationContext = new OperationContext();
        }

        protected GraphicalBaselineCommandHandler()
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {           
            base.OperationContext = new OperationContext();
        }

        public GraphicalBaselineCommandHandler(string componentId, string componentName, System.Collections.Generic.List<string> contextIds, ITeamRepository repository)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            this.componentId = componentId;
            this.componentName = componentName;
            this.contextIds.AddRange(contextIds);
            this.repository = repository;           
            base.OperationContext = new OperationContext();
        }

        /// <summary>
        /// Sets only the name, the ID and the URL; a non-empty URL later selects the URL-based
        /// input in CreateOperation.
        /// </summary>
        public GraphicalBaselineCommandHandler(String compName, String compId, String _url)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            url = _url;
            componentId = compId;
            componentName = compName;
        }

        /// <summary>
        /// Appends to contextIds rather than replacing it, so setting it twice leaves two workspace
        /// IDs.
        /// </summary>
        protected ComponentWrapper Component
        {
            set
            {
                this.componentId = value.ComponentId;
                this.componentName = value.ComponentName;
                contextIds.Add(value.WorkspaceId);
                repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(value.RepositoryURL);
            }
        }

        /// <summary>
        /// Returns null on every path. Nothing happens unless a URL was given or at least one
        /// context ID exists. Without a URL, the input is built from the ID, the contexts, the name
        /// and the repository.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {

            bool openInternally = !String.IsNullOrEmpty(url);

            if (openInternally || ((contextIds != null) && (contextIds.Count > 0)))
            {
                bool isURL = true;
                GraphicalBaselineInput input = null;
                if (!openInternally) 
                {
                    input = new GraphicalBaselineInput(componentId, contextIds, componentName, repository);
                }
                else
                {
                    input = new GraphicalBaselineInput(componentName, url);

                }
                // With no provider registered, isURL stays true and the graph always opens as a
                // web URL.
                IGraphicalBaselineViewProvider provider = ScmClientUIEnvironment.GraphicalBaselineViewProvider;
                if (provider != null)
                {
                    isURL = false;
                    // With a provider, the graph uses the in-app view unless the user prefers an
                    // external browser and the client is not set to open graphs internally. In
                    // that case it opens as a URL instead.
                    if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser && !ClientUIEnvironment.CurrentClientUIProvider.OpenGraphicalBaselineInternally)
                    {
                        isURL = true;
                    }

                    // Only for URL-based input: when a view for that input is already open, the
                    // user is warned, and a Cancel result aborts.
                    if (openInternally && provider.IsGraphicalBaselineViewOpen(input))
                    {
                        String dlgMessage = String.Format(UIResources.WarnOpenHistoryGraphUrl, componentName);
                        MessageBoxResult mbResult = MessageDialog.Warn(UIResources.OpenHistoryGraphUrlTitle, dlgMessage,
                            MessageBoxResult.OK);
                        if (MessageBoxResult.Cancel.Equals(mbResult))
                        {
                            return null;
                        }
                    }
                }
                
                if (isURL)
                {
                    if (!openInternally)
                    {
                        // The URL is derived from the input; because the field is assigned, a
                        // later run of this same handler sees a non-empty URL and takes the
                        // URL-based path.
                        url = GraphicalBaselineUtil.GetURL(input, false);
                    }
                    WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
                }
                else
                {
                    provider.OpenGraphicalBaselineView(input);
                }
            }
            return null;
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.GRAPHICAL_BASELINE_ACTION; }
        }

        protected override string ErrorMessage
        {
            get
            {
                string name = string.Empty;

                if (componentName != null) { name = componentName; }
                // Formats the failure message with the component name.
                return string.Format(UIResources.GRAPHICAL_BASELINE_FAILED_MESSAGE, componentName);
            }
        }
    }
}
