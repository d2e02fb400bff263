/*
 * Offers Edit Comment when all selected change sets come from one repository. On click, a
 * multi-line input dialog opens with the first change set's comment filled in. If the dialog
 * returns text, one operation sets that comment on every collected id.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Edit Comment on change sets of one repository: asks for the comment (the first change
    /// set's comment offered), then sets it on all of them. Cancelling the dialog does nothing.
    /// </summary>
    public class EditChangeSetCommentMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            if (changeSets == null)
            {
                return;
            }
            string[] ids = new string[changeSets.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                // Change sets from different repositories remove the item, because the operation
                // takes a single repository URL.
                if (changeSets[i].RepositoryURL != changeSets[0].RepositoryURL)
                {
                    return;
                }
                ids[i] = changeSets[i].ChangeSetId;
            }
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, FilesystemUIResources.EditCommentTitle, MenuGroup.EDITING, 56,
                delegate
                {
                    // Only the first change set's comment is shown as the starting text, even when
                    // several are selected.
                    InputDialog dialog = new InputDialog(selection.ParentView, FilesystemUIResources.EditCommentTitle, FilesystemUIResources.EditCommentMessage, changeSets[0].ChangeSetComment);
                    dialog.EnableMultiline();
                    WPFUtil.ShowModalDialog(dialog);
                    // A null Result means the dialog was cancelled and no operation runs.
                    // Otherwise every id gets the same comment, including an empty one.
                    return dialog.Result == null ? null : new EditChangeSetCommentOperation(changeSets[0].RepositoryURL, ids, dialog.Result);
                }));
        }
    }
}
