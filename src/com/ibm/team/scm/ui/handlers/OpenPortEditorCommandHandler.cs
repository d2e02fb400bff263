/*
 * Supplies a tree-view menu command that opens a port editor for one component through the shared
 * merge-gap operation context. ShouldContributeMenuItem decides from the sync cache whether the
 * item should be offered at all, and GetContributedMenuItem builds the menu item wired to this
 * handler's command and binding. EvaluateCanExecute and PerformExecute both read
 * MergeGapOperationContextProvider.Instance.Context, so the command is disabled and does nothing
 * while no context is set.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui;
using System.Windows.Input;
namespace com.ibm.team.scm.ui.handlers
{
    public class OpenPortEditorCommandHandler : CommandHandler
    {
        private TreeView parent;
        private ComponentWrapper ComponentWrapper { get; set; }
        /// <summary>
        /// Each instance passes its own new RoutedUICommand to the base, so a menu item only reacts
        /// when it carries the command and binding of the same handler instance, as
        /// GetContributedMenuItem arranges.
        /// </summary>
        public OpenPortEditorCommandHandler(TreeView parentUi,
            ComponentWrapper component)
            : base(parentUi, new RoutedUICommand())
        {
            this.parent = parentUi;
            this.ComponentWrapper = component;
        }

        public ContributedMenuItem GetContributedMenuItem() {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = this.Command;
            menuItem.Header = SCMUILibraryResources.PortAction_OpenGapEditor;
            menuItem.CommandBindings.Add(this.Binding);
            menuItem.Icon = SCMImageCollection.GetImage("port_obj.gif");
            menuItem.MenuGroup = MenuGroup.NEW;
            menuItem.Relevance = 6;
            return menuItem;
        }

        /// <summary>
        /// Walks the cached sync view to find the workspace whose id equals component.WorkspaceId,
        /// then the component with the matching id inside it. It returns true at the first loaded
        /// match with port work pending, and false when the sync view or its workspace list is null
        /// or nothing matches.
        /// </summary>
        public static bool ShouldContributeMenuItem(ComponentWrapper component) {
            SyncCache cache = SyncCache.Instance;
            com.ibm.team.filesystem.rest.client.sync.SyncViewDTO syncView = cache.GetSyncView();
            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO w in syncView.Workspaces)
                {
                    if (w.WorkspaceItemId.Equals(component.WorkspaceId))
                    {
                        foreach (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO c in w.Components)
                        {
                            if (c.ComponentItemId.Equals(component.ComponentId))
                            {
                                // Both conditions are needed: the component must be loaded and
                                // have a current patch or a non-empty accept queue. For example, a
                                // loaded component with CurrentPatch null and AcceptQueueSize 0
                                // gives false.
                                if (c.Loaded && ((c.CurrentPatch != null) || (c.AcceptQueueSize > 0)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public override string ActionTitle {
            get {
                return SCMUILibraryResources.PortAction_OpenGapEditor;
            }
        }

        protected override string ErrorMessage {
            get {
                return SCMUILibraryResources.PortErrorMessage_UnableToOpenEditor;
            }
        }

        protected override void PerformExecute(object sender,
            ExecutedRoutedEventArgs args) {
            // The context is read again at execution time. If it has become null since CanExecute
            // was evaluated, the call is skipped without any message.
            IMergeGapOperationContext context = 
                MergeGapOperationContextProvider.Instance.Context;
            if (context != null) {
                context.OpenPortEditor(this.parent, this.ComponentWrapper);
            }
        }

        protected override bool EvaluateCanExecute(object sender, 
            CanExecuteRoutedEventArgs args) {
            return MergeGapOperationContextProvider.Instance.Context != null;
        }
    }
}
