using System.Windows;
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
    /// The lock and unlock handlers of a component (or its hierarchy) in its stream: the component
    /// of the tree's selected node, or the one given.
    /// </summary>
    public abstract class ComponentLockCommandHandler : CommandHandler
    {
        private readonly ComponentWrapper wrapper;

        protected ComponentLockCommandHandler(DependencyObject parentView, ICommand command, ComponentWrapper component)
            : base(parentView, command)
        {
            wrapper = component;
        }

        /// <summary>Locks or unlocks the component in the stream.</summary>
        protected abstract void Apply(ITeamRepository repository, string streamId, string componentId, string sourceWorkspaceId);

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
            Apply(repository, streamId, componentId, sourceWorkspaceId);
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
