using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.build.commands;
using com.ibm.team.scm.build.handlers;

namespace com.ibm.team.scm.build.menucontributions
{
    /// <summary>
    /// The SCM entries of a build result's menu (in the results view and the result editor):
    /// show the changes since the previous build, new workspace or stream from the build, compare
    /// it with a workspace or stream, a snapshot, another build or the latest in a stream, open
    /// its workspace or snapshot. The menu contribution loader creates it once; creating it also
    /// starts the handler that adds the build's workspace, snapshot and deliver target rows to
    /// the result editor.
    /// </summary>
    class ScmBuildMenuContribution : MenuContributionExtension
    {
        public ScmBuildMenuContribution()
            : base(typeof(BuildResultWrapper))
        {
            new ScmBuildContributionEventHandler();
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.Count == 0 || !selection.AreAllOfType(typeof(BuildResultWrapper)))
            {
                return;
            }
            object single = selection.SelectedElements[0];
            Add(result, ScmBuildCommands.ShowChangesForBuild, ScmBuildCommandHandler.CreateShowChangesCommandBinding(), single, selection.Count == 1, 60);
            Add(result, ScmBuildCommands.NewWorksapceFromBuild, ScmBuildCommandHandler.CreateNewWorkspaceCommandBinding(), single, selection.Count == 1, 59);
            Add(result, ScmBuildCommands.CreateNewStream, ScmBuildCommandHandler.CreateNewStreamCommandBinding(), single, selection.Count == 1, 58);
            Add(result, ScmBuildCommands.CompareWithWorkspaceOrStream, ScmBuildCommandHandler.CreateCompareWithWorkspaceOrStreamCommandBinding(), single, selection.Count == 1, 57);
            Add(result, ScmBuildCommands.CompareWithSnapshot, ScmBuildCommandHandler.CreateCompareWithSnapshotCommandBinding(), single, selection.Count == 1, 56);
            // Two builds are compared with each other.
            Add(result, ScmBuildCommands.CompareBuilds, ScmBuildCommandHandler.CreateCompareBuildResultCommandBinding(),
                selection.SelectedElements.Cast<BuildResultWrapper>().ToArray(), selection.Count == 2, 55);
            Add(result, ScmBuildCommands.CompareWithLatestInStream, ScmBuildCommandHandler.CreateCompareWithLatestInStreamCommandBinding(), single, selection.Count == 1, 54);
            Add(result, ScmBuildCommands.OpenRepoWorkspace, ScmBuildCommandHandler.CreateOpenRepoWorkspaceCommandBinding(), single, selection.Count == 1, 53);
            Add(result, ScmBuildCommands.OpenBuildSnapshot, ScmBuildCommandHandler.CreateOpenBuildSnapshotCommandBinding(), single, selection.Count == 1, 52);
        }

        private static void Add(ICollection<ContributedMenuItem> result, RoutedUICommand command, CommandBinding binding, object parameter, bool enabled, int relevance)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = command.Text;
            item.MenuGroup = MenuGroup.ACTIONS;
            item.SnapsToDevicePixels = true;
            item.Relevance = relevance;
            item.IsEnabled = enabled;
            item.Command = command;
            item.CommandParameter = parameter;
            item.CommandBindings.Add(binding);
            result.Add(item);
        }
    }
}
