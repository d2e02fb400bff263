/*
 * Opens the change sets whose IDs arrive as the command parameter in the change set explorer view.
 * The repository, workspace and context type all come from the first change set wrapper given at
 * construction. The inherited ShowChangeSets then loads them into the view returned by the
 * provider.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using System;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.ui.data;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.filesystem.changeset.data;
    using com.ibm.team.filesystem.changeset.ui;

    internal class OpenChangeSetItemHandler : BaseHandler
    {
        /// <summary>
        /// At least one element is needed, because every lookup below reads index 0.
        /// </summary>
        protected readonly ChangeSetWrapper[] changeSetWrappers;
        protected readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public OpenChangeSetItemHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage, ChangeSetWrapper[] changeSetWrapper)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
            this.changeSetWrappers = changeSetWrapper;
        }

        /// <summary>
        /// Only the first wrapper's repository is used, even when the wrappers come from different
        /// repositories.
        /// </summary>
        protected override string GetRepositoryURL()
        {
            return changeSetWrappers[0].RepositoryURL;
        }

        protected override string GetWorkspaceID()
        {
            return changeSetWrappers[0].WorkspaceId;
        }

        public override void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Any parameter that is not a string array is ignored silently, but the event is
                // still marked handled.
                if (args.Parameter is string[])
                {
                    string[] changeSetIds = args.Parameter as string[];
                    string contextIdType = GetContextIDType();
                    ChangeSetExplorerView view = changeSetExplorerPackage.GetChangeSetExplorerView();

                    ShowChangeSets(GetRepositoryURL(), GetWorkspaceID(), changeSetIds, view, contextIdType);
                }
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSetExplorerResources.ShowChangeset, ChangeSetExplorerResources.ErrorOpenChangesets, exception);
            }
            args.Handled = true;
        }

        /// <summary>
        /// Returns null when the first wrapper has no component wrapper, and that null is passed on
        /// as the context type.
        /// </summary>
        private string GetContextIDType()
        {
            return changeSetWrappers[0].ComponentWrapper != null ? changeSetWrappers[0].ComponentWrapper.GetContextTypeId() : null;
        }

        public override void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Always enabled; it is marked handled so that no other binding is asked.
            args.CanExecute = true;
            args.Handled = true;
        }
    }
}
