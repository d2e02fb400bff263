using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the operation handlers of the Pending Changes view: executing asks CreateOperation
    /// for the operation, lets PreRun veto it, then runs it with the status viewer.
    /// </summary>
    public abstract class AbstractPendingChangesHandler : OperationCommandHandler
    {
        protected AbstractPendingChangesHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        /// <summary>The Pending Changes view the handler was made for; null for other parents.</summary>
        protected AbstractPendingChangesControl PCControl
        {
            get { return ParentControl as AbstractPendingChangesControl; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AbstractOperation operation = CreateOperation(sender, args);
            if (operation != null && PreRun(operation))
            {
                RunOperationWithProgressViewer(operation);
            }
        }

        /// <summary>
        /// Called before the operation is run; false cancels the run.
        /// </summary>
        public virtual bool PreRun(AbstractOperation operation)
        {
            return true;
        }

        /// <summary>
        /// Runs the operation; when preRunDone is false PreRun is asked first.
        /// </summary>
        protected void RunOperationWithProgressViewer(AbstractOperation operation, bool preRunDone)
        {
            if (!preRunDone && !PreRun(operation))
            {
                return;
            }
            RunOperationWithProgressViewer(operation);
        }

        /// <summary>
        /// The context menu item of the handler: its title, command and binding.
        /// </summary>
        public virtual ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = MenuGroup.ACTIONS;
            return item;
        }

        /// <summary>
        /// The nodes an action of the view's toolbar acts on (the command parameter is a command
        /// source): every workspace of the tree; otherwise the selected nodes.
        /// </summary>
        protected List<PCTreeItem> TargetItems(ExecutedRoutedEventArgs ea)
        {
            AbstractPendingChangesControl control = PCControl;
            if (control == null)
            {
                return new List<PCTreeItem>();
            }
            if (ea != null && ea.Parameter != null && ea.Parameter.GetType().IsEnum)
            {
                return control.GetVisibleNodes();
            }
            return control.GetSelectedItems();
        }

        /// <summary>
        /// Sorts the artifacts of the nodes: a workspace node gives its workspace, a component node
        /// or a group under a component its component, a baseline or change set node of the wanted
        /// status its baseline or change set; other nodes give nothing. Each artifact once.
        /// </summary>
        protected static void CollectArtifacts(IEnumerable<PCTreeItem> items, ArtifactStatus wanted, List<WorkspaceArtifact> workspaces,
            List<ComponentArtifact> components, List<BaselineArtifact> baselines, List<ChangeSetArtifact> changeSets)
        {
            foreach (PCTreeItem item in items)
            {
                PCTreeItem node = item;
                if (node.Handle == null && node.Parent != null && node.Parent.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                {
                    node = node.Parent;
                }
                PendingChangesArtifact artifact = node.ToArtifact();
                if (artifact is WorkspaceArtifact)
                {
                    AddOnce(workspaces, (WorkspaceArtifact)artifact);
                }
                else if (artifact is ComponentArtifact)
                {
                    AddOnce(components, (ComponentArtifact)artifact);
                }
                else if (artifact is BaselineArtifact && ((BaselineArtifact)artifact).artifactStatus == wanted)
                {
                    AddOnce(baselines, (BaselineArtifact)artifact);
                }
                else if (artifact is ChangeSetArtifact && ((ChangeSetArtifact)artifact).artifactStatus == wanted)
                {
                    AddOnce(changeSets, (ChangeSetArtifact)artifact);
                }
            }
        }

        private static void AddOnce<T>(List<T> list, T artifact)
        {
            if (!list.Contains(artifact))
            {
                list.Add(artifact);
            }
        }

        /// <summary>
        /// The component artifacts the nodes stand for: a workspace node its components' (the
        /// component nodes under it), any other node that of the component it lies under.
        /// </summary>
        protected static List<ComponentArtifact> ComponentArtifactsOf(IEnumerable<PCTreeItem> items)
        {
            List<ComponentArtifact> components = new List<ComponentArtifact>();
            foreach (PCTreeItem item in items)
            {
                List<PCTreeItem> nodes = new List<PCTreeItem>();
                if (item.Handle is com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO)
                {
                    foreach (com.ibm.team.foundation.ui.TreeItem child in item)
                    {
                        nodes.Add(child as PCTreeItem);
                    }
                }
                else
                {
                    nodes.Add(item);
                }
                foreach (PCTreeItem node in nodes)
                {
                    ComponentArtifact component = node == null ? null : ComponentArtifactOf(node);
                    if (component != null)
                    {
                        AddOnce(components, component);
                    }
                }
            }
            return components;
        }

        /// <summary>The artifact of the component node the node lies under; null when none.</summary>
        protected static ComponentArtifact ComponentArtifactOf(PCTreeItem item)
        {
            for (PCTreeItem node = item; node != null; node = node.Parent)
            {
                if (node.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                {
                    return node.ToArtifact() as ComponentArtifact;
                }
            }
            return null;
        }

        /// <summary>
        /// The artifacts of the nodes whose handle is a T, each built by make from the node's
        /// component artifact (and the handle); nodes outside a component are skipped.
        /// </summary>
        protected static List<A> ArtifactsOf<T, A>(IEnumerable<PCTreeItem> items, System.Func<ComponentArtifact, T, A> make) where T : class
        {
            List<A> artifacts = new List<A>();
            if (items == null)
            {
                return artifacts;
            }
            foreach (PCTreeItem item in items)
            {
                T handle = item == null ? null : item.Handle as T;
                ComponentArtifact component = handle == null ? null : ComponentArtifactOf(item);
                if (component != null)
                {
                    artifacts.Add(make(component, handle));
                }
            }
            return artifacts;
        }

        /// <summary>The checked-in changes among the nodes, each with the change set node it lies under.</summary>
        protected static List<ChangeArtifact> ChangeArtifactsOf(IEnumerable<PCTreeItem> items)
        {
            List<ChangeArtifact> artifacts = new List<ChangeArtifact>();
            if (items == null)
            {
                return artifacts;
            }
            foreach (PCTreeItem item in items)
            {
                com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO change = item == null ? null : item.Handle as com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO;
                ChangeSetArtifact changeSet = change == null || item.Parent == null ? null : item.Parent.ToArtifact() as ChangeSetArtifact;
                if (changeSet != null)
                {
                    artifacts.Add(new ChangeArtifact(changeSet, change));
                }
            }
            return artifacts;
        }

        /// <summary>The change set artifacts of the nodes that are change sets (other nodes are skipped).</summary>
        protected static List<ChangeSetArtifact> ToChangeSetArtifacts(IEnumerable<PCTreeItem> items)
        {
            List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
            if (items == null)
            {
                return artifacts;
            }
            foreach (PCTreeItem item in items)
            {
                ChangeSetArtifact artifact = item == null ? null : item.ToArtifact() as ChangeSetArtifact;
                if (artifact != null)
                {
                    artifacts.Add(artifact);
                }
            }
            return artifacts;
        }

        /// <summary>
        /// An operation acts on one sandbox (the last artifact's copy file area is the one sent),
        /// so it is offered only when every selected node lies in the same sandbox.
        /// </summary>
        protected bool ShouldEnable(List<PCTreeItem> items)
        {
            return HaveOneSandbox(items);
        }

        /// <summary>True when every node has a sandbox (its own or an ancestor's) and it is the same one.</summary>
        public static bool HaveOneSandbox(IEnumerable<PCTreeItem> items)
        {
            string sandbox = null;
            foreach (PCTreeItem item in items)
            {
                string cfa = GetSandbox(item);
                if (cfa == null)
                {
                    return false;
                }
                if (sandbox == null)
                {
                    sandbox = cfa;
                }
                else if (!string.Equals(sandbox, cfa, System.StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return sandbox != null;
        }

        /// <summary>The copy file area of the node or its nearest ancestor that has one.</summary>
        public static string GetSandbox(PCTreeItem item)
        {
            return item == null ? null : item.GetSandbox();
        }
    }
}
