/*
 * Offers a Duplicate Change Set entry for outgoing change sets in the TEAM_ADVISOR view of a
 * pending changes control, using the same gate as the combine contribution. createContextMenu
 * wraps a DuplicateChangeSetHandler created with the control and the CHANGESETS_SELECTION type. It
 * reuses the handler's command and binding, with no icon and Relevance 70.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class DuplicateChangeSetMenuContribution : MenuContributionExtension
    {
        public DuplicateChangeSetMenuContribution()
            : base(typeof(ChangeSetWrapper))
        {
        }

        /// <summary>
        /// Builds a new item and handler for every menu request; the handler receives the control
        /// and type but not the selected items.
        /// </summary>
        private ContributedMenuItem createContextMenu(AbstractPendingChangesControl pcControl, PCTreeItemType type)
        {
            ContributedMenuItem duplicateChangeSetMenuItem = new ContributedMenuItem()
            {
                Header = FilesystemUIResourceUtil.DuplicateChangeSet_Menu,
                MenuGroup = MenuGroup.Utility,
                Relevance = 70
            };

            DuplicateChangeSetHandler handler = new DuplicateChangeSetHandler(pcControl, type);
            duplicateChangeSetMenuItem.Command = handler.Command;
            duplicateChangeSetMenuItem.CommandBindings.Add(handler.Binding);
            return duplicateChangeSetMenuItem;
        }


        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }
            // Stops at the first change set that is not PC_OUTGOING or lacks a TEAM_ADVISOR view
            // hint, so one such change set in the selection suppresses the entry entirely.
            foreach (ChangeSetWrapper changesetWrapper in selection.SelectedElements)
            {
                if (!changesetWrapper.ContextHint.Equals(WrapperContext.PC_OUTGOING))
                    return;

                if (!changesetWrapper.ViewHint.HasValue || !changesetWrapper.ViewHint.Value.Equals(WrapperViewContext.TEAM_ADVISOR))
                    return;
            }

            // Selections hosted outside a pending changes control yield no entry.
            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            if (pcControl == null)
            {
                return;
            }

            // Requires the control to report at least one selected tree item; a null or empty
            // result adds nothing.
            List<PCTreeItem> selectedItems = pcControl.GetSelectedItems();

            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }

            ContributedMenuItem combineChangeSetMenuItem = createContextMenu(pcControl, PCTreeItemType.CHANGESETS_SELECTION);
            result.Add(combineChangeSetMenuItem);
        }
    }
}
