/*
 * Starts tracking the workspace selected in a tree view, capturing the selection and its
 * repository when the handler is built rather than when the command runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackWorkspaceCommandHandler : CommandHandler
    {
        private TreeView parent;
        private WorkspaceWorkingCopy workspace;
        private ITeamRepository repository;

        public TrackWorkspaceCommandHandler(TreeView parentUI) : base(parentUI,
            SCMUILibraryCommands.TrackWorkspace)
        {
            // The selected item must be a TreeItem; workspace and repository are set only when its
            // handle is a WorkspaceWorkingCopy, with the repository taken from the workspace's
            // Parent.
            parent = parentUI;
            TreeItem item = (TreeItem)parent.SelectedItem;
            Object ws = item.Handle;
            if (ws is WorkspaceWorkingCopy)
            {
                workspace = ws as WorkspaceWorkingCopy;
                repository = workspace.Parent;
            }
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.TRACK_WORKSPACE_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The failure message is formatted with the workspace's DTO name.
                return String.Format(
                    SCMUILibraryResources.TRACK_WORKSPACE_FAILED_MESSAGE,
                    workspace.DTO.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Uses the repository captured at construction and the workspace DTO's item ID, with
            // false marking the target as a workspace.
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, repository, workspace.DTO.ItemId, false);
        }
    }
}
