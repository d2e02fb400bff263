/*
 * Opens a batch of change sets in a change set explorer view. Concrete handlers supply the command
 * callbacks and the repository and workspace they act on, while the static helpers build the
 * view's input. The shorter overload forwards with read-write mode, and the full overload packs
 * every value into one config input and hands it to the view.
 */
using com.ibm.team.filesystem.ui.commands;
using system=System;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.usercontrols;

namespace com.ibm.team.filesystem.changeset.handler
{
    /// <summary>
    /// Subclasses implement the routed-command callbacks and say which repository URL and workspace
    /// ID they work against.
    /// </summary>
    public abstract class BaseHandler
    {
        public abstract void CmdExecuted(object sender, ExecutedRoutedEventArgs args);
        public abstract void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args);
        protected abstract string GetRepositoryURL();
        protected abstract string GetWorkspaceID();
        /// <summary>
        /// Convenience overload that always opens the change sets in READWRITE mode.
        /// </summary>
        public static void ShowChangeSets(string repositoryURL, string workspaceID, string[] changeSetIDs, ChangeSetExplorerView view, string contextIdType = "workspace")
        {
            ShowChangeSets(repositoryURL, workspaceID, changeSetIDs, ChangeSetConfigInput.OpenMode.READWRITE, view, contextIdType);
        }

        public static void ShowChangeSets(string repositoryURL, string workspaceID, string[] changeSetIDs, ChangeSetConfigInput.OpenMode mode, ChangeSetExplorerView view, string contextIdType = "workspace")
        {
            // With no view there is nowhere to show the input, so the call does nothing.
            if (view != null)
            {
                // The parameter default only covers an omitted argument, so an explicit null is
                // also turned into "workspace" here.
                if (contextIdType == null)
                {
                    contextIdType = "workspace";
                }
                // IsInComing is always false here, so the view receives the change sets as not
                // incoming.
                ChangeSetConfigInput input = new ChangeSetConfigInput() { RepositoryURL = repositoryURL, ContextID = workspaceID, ContextIDType = contextIdType, ChangeSetIDs = changeSetIDs, IsInComing = false, Mode = mode };
                view.ShowChangeSets(input);
            }
        }
    }
}
