using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks the component of the tree's selected node with its subcomponents, in its stream.
    /// </summary>
    public class LockComponentHierarchyCommandHandler : CommandHandler
    {
        private readonly ComponentWrapper wrapper;

        public LockComponentHierarchyCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.LockComponentHierarchy)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            ITeamRepository repository;
            string componentId, streamId, sourceWorkspaceId;
            return Target(out repository, out componentId, out streamId, out sourceWorkspaceId);
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ITeamRepository repository;
            string componentId, streamId, sourceWorkspaceId;
            if (!Target(out repository, out componentId, out streamId, out sourceWorkspaceId))
            {
                return;
            }
            StreamLocks.Lock(ParentControl, ActionTitle, repository, streamId, componentId, true, sourceWorkspaceId, null);
        }

        /// <summary>
        /// The component (the one given, else the one of the tree's selected node) and the stream
        /// it is locked in; false when there is none.
        /// </summary>
        private bool Target(out ITeamRepository repository, out string componentId, out string streamId, out string sourceWorkspaceId)
        {
            sourceWorkspaceId = null;
            if (wrapper != null)
            {
                repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                componentId = wrapper.ComponentId;
                streamId = wrapper.WorkspaceId;
                return repository != null && streamId != null;
            }
            repository = null;
            componentId = streamId = null;
            ComponentWorkingCopy component = StreamLocks.SelectedHandle<ComponentWorkingCopy>(ParentControl);
            if (component == null || component.Parent == null)
            {
                return false;
            }
            repository = component.Repository;
            componentId = component.ItemId;
            StreamLocks.StreamOf(component, out streamId, out sourceWorkspaceId);
            return streamId != null;
        }
    }
}
