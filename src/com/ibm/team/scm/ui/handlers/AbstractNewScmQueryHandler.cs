/*
 * Works out who should own a new SCM query from the selected tree item, and lets subclasses open
 * the editor for that query. EvaluateCanExecute enables the command only when getOwnerInput finds
 * an owner. PerformExecute calls the subclass's OpenEditorForNewQuery and passes any exception to
 * ExceptionHandler. getOwnerInput and GetTeamRepository branch on the same three kinds of handle:
 * the all-queries placeholder, the my-queries placeholder, and a ContainerWrapper. The project
 * area is found by looking at most two parent levels up the tree.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{
    public abstract class AbstractNewScmQueryHandler : CommandHandler
    {
        /// <summary>
        /// The tree item the command was built for; subclasses resolve both the owner and the
        /// repository from it.
        /// </summary>
        protected readonly TreeItem selectedItem;
        protected readonly ISearchViewProvider searchViewProvider;
        protected readonly DependencyObject parent;

        public AbstractNewScmQueryHandler(DependencyObject parent, TreeItem item, ISearchViewProvider searchViewProvider, ICommand command)
            : base(parent, command)
        {
            this.parent = parent;
            this.selectedItem = item;
            this.searchViewProvider = searchViewProvider;
        }

        protected override string ErrorMessage
        {
            get
            {
                return ScmUIResources.ERROR_EDITING_SCM_QUERY;
            }
        }

        /// <summary>
        /// The command stays disabled whenever no owner can be derived, for example a placeholder
        /// with no project area above it, or a repository with no logged-in contributor.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return getOwnerInput(selectedItem as ScmTreeItem) != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                OpenEditorForNewQuery();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ParentControl, ScmUIResources.EDIT_SCM_QUERY, e.Message, e);
            }
        }

        protected abstract void OpenEditorForNewQuery();

        /// <summary>
        /// Returns the project area for the all-queries placeholder and the logged-in contributor
        /// for the my-queries placeholder. For a container it returns either its project area by id
        /// or the logged-in contributor. Any other handle, or any lookup that yields null, gives
        /// null.
        /// </summary>
        protected com.ibm.team.scm.ui.editors.query.OwnerEditorInput getOwnerInput(ScmTreeItem selectedItem)
        {
            if (selectedItem.Handle == ScmTreeItem.AllScmQueriesContainerDummyHandle)
            {
                ProjectAreaWorkingCopy projectWC = GetProjectAreWorkingCopy(selectedItem);
                if (projectWC != null)
                {
                    return new com.ibm.team.scm.ui.editors.query.OwnerEditorInput(projectWC);
                }
            }
            else if (selectedItem.Handle == ScmTreeItem.MyScmQueriesContainerDummyHandle)
            {
                ITeamRepository repo = GetTeamRepository(selectedItem);
                if (repo != null)
                {
                    Contributor c = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repo);
                    if (c != null)
                    {
                        return new com.ibm.team.scm.ui.editors.query.OwnerEditorInput(c);
                    }
                }
            }
            else if (selectedItem.Handle is ContainerWrapper)
            {
                ContainerWrapper containerWrapper = selectedItem.Handle as ContainerWrapper;
                ITeamRepository repo = GetTeamRepository(selectedItem);
                if (repo != null)
                {
                    // Owner types other than ProjectArea and Contributor fall through to null. For
                    // Contributor, the owner is the current logged-in user, not
                    // containerWrapper.OwnerItemId.
                    if (containerWrapper.OwnerItemType == "ProjectArea")
                    {
                        return new com.ibm.team.scm.ui.editors.query.OwnerEditorInput(containerWrapper.OwnerItemId, repo, containerWrapper.OwnerItemType);
                    }
                    else if (containerWrapper.OwnerItemType == "Contributor")
                    {
                        Contributor c = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repo);
                        if (c != null)
                        {
                            return new com.ibm.team.scm.ui.editors.query.OwnerEditorInput(c);
                        }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Checks the item itself, then its parent, then its grandparent, and returns the first
        /// handle that is a ProjectAreaWorkingCopy. For example, a placeholder two levels below a
        /// project area resolves through item.Parent.Parent. Deeper ancestors are not searched.
        /// </summary>
        protected static ProjectAreaWorkingCopy GetProjectAreWorkingCopy(TreeItem item)
        {
            if (item.Handle is ProjectAreaWorkingCopy)
            {
                return item.Handle as ProjectAreaWorkingCopy;
            }
            else if (item.Parent != null && item.Parent.Handle is ProjectAreaWorkingCopy)
            {
                return item.Parent.Handle as ProjectAreaWorkingCopy;
            }
            else if (item.Parent != null && item.Parent.Parent != null && item.Parent.Parent.Handle is ProjectAreaWorkingCopy)
            {
                return item.Parent.Parent.Handle as ProjectAreaWorkingCopy;
            }
            return null;
        }

        /// <summary>
        /// Follows the same branches as getOwnerInput, so the repository matches the owner. It
        /// returns the project area's parent repository, the parent handle of the my-queries
        /// placeholder, or the repository registered under the container's URL.
        /// </summary>
        protected static ITeamRepository GetTeamRepository(TreeItem item)
        {
            if (item.Handle == ScmTreeItem.AllScmQueriesContainerDummyHandle)
            {
                ProjectAreaWorkingCopy projectWC = GetProjectAreWorkingCopy(item);
                if (projectWC != null)
                {
                    return projectWC.Parent;
                }
            }
            else if (item.Handle == ScmTreeItem.MyScmQueriesContainerDummyHandle)
            {
                // The my-queries placeholder must sit directly under a repository node; any other
                // parent handle yields null through the as cast.
                return item.Parent.Handle as ITeamRepository;
            }
            else if (item.Handle is ContainerWrapper)
            {
                return TeamRepositoryClient.DefaultInstance.GetTeamRepository((item.Handle as ContainerWrapper).RepositoryURL);
            }
            return null;
        }
    }
}
