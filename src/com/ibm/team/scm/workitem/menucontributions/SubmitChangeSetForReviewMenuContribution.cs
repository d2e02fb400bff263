/*
 * Adds a submit-for-review item to the actions group for change sets shown in the workspace change
 * history. CreateMenuItems requires every element to be a ChangeSetWrapper. It keeps only the
 * wrappers that are in the workspace change history and do not come from the work item editor, and
 * adds nothing when none remain. Otherwise a SubmitChangeSetForReviewHandler over the kept
 * wrappers and the parent view supplies the item's command and binding.
 */
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.handlers;
using System.Collections.Generic;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class SubmitChangeSetForReviewMenuContribution : MenuContributionExtension
    {
        public SubmitChangeSetForReviewMenuContribution() : base(typeof(ChangeSetWrapper))
        {
        }

        /// <summary>
        /// Build the collection of menu items contributed by this extension.
        /// </summary>
        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            List<ChangeSetWrapper> changeSetWrapperList = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // The foreach casts each element to ChangeSetWrapper, which the type check above makes
            // possible.
            foreach (ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
            {
                // Filtering is per element: if three change sets are selected and one sits in the
                // work item editor context, the item is built over the other two.
                if (changeSetWrapper.ViewHint == WrapperViewContext.WORKSPACE_CHANGE_HISTORY &&
                    changeSetWrapper.ContextHint != WrapperContext.WORK_ITEM_EDITOR)
                {
                    changeSetWrapperList.Add(changeSetWrapper);
                }
            }

            if (changeSetWrapperList.Count == 0)
            {
                return;
            }

            ContributedMenuItem changeSetOperationMenuItem = new ContributedMenuItem();
            changeSetOperationMenuItem.Header = FilesystemUIResourceUtil.SubmitForReviewCommand_Menu;
            changeSetOperationMenuItem.MenuGroup = MenuGroup.ACTIONS;
            changeSetOperationMenuItem.Relevance = 8;
           
            // The parent view is passed without any type check, unlike the deliver-and-resolve
            // contribution, which requires a pending changes control.
            SubmitChangeSetForReviewHandler handler = new SubmitChangeSetForReviewHandler(selection.ParentView, changeSetWrapperList);
            
                changeSetOperationMenuItem.Command = handler.Command;
     
            changeSetOperationMenuItem.CommandBindings.Add(handler.Binding);

            result.Add(changeSetOperationMenuItem);
        }
    }
}
