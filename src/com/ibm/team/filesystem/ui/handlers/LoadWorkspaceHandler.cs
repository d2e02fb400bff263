/*
 * Two small handlers that open load wizards. Each looks up the team repository for its wrapper's
 * repository URL when executed and shows wizard data built from it. Neither has a parent element;
 * each holds only the wrapped workspace or component.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens the load wizard for a workspace (all its components, or the given ones).
    /// </summary>
    public class LoadWorkspaceHandler : CommandHandler
    {
        private readonly WorkspaceWrapper workspace;
        /// <summary>
        /// Handed to the wizard unchanged, together with the component-load option.
        /// </summary>
        private readonly string[] componentIds;

        public LoadWorkspaceHandler(WorkspaceWrapper workspace, string[] componentIds, ICommand command)
            : base(null, command)
        {
            this.workspace = workspace;
            this.componentIds = componentIds;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The repository is resolved from the workspace URL at execution time, not at
            // construction.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspace.RepositoryURL);
            new LoadWizardData(null, repository, workspace.ItemId, componentIds, LoadWizardData.LoadRepoOption.COMPONENT_LOAD).Show();
        }
    }

    /// <summary>
    /// Opens the load-as wizard for the workspace of a component (load it under another name or
    /// place).
    /// </summary>
    public class LoadComponentAsHandler : CommandHandler
    {
        public static readonly RoutedCommand LoadComponentAsCommand = new RoutedCommand("LoadComponentAs", typeof(LoadComponentAsHandler));

        private readonly ComponentWrapper component;

        public LoadComponentAsHandler(ComponentWrapper component)
            : base(null, LoadComponentAsCommand)
        {
            this.component = component;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(component.RepositoryURL);
            // The wizard receives the component's workspace id, not the component id.
            new LoadAsWizardData(null, repository, component.WorkspaceId).Show();
        }
    }
}
