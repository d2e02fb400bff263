/*
 * Adds a Combine Change Sets entry to the Utility group for outgoing change sets shown in the
 * TEAM_ADVISOR view of a pending changes control. CreateMenuItems first checks every wrapper's
 * hints, then requires the control to report a non-empty selection. Only then does
 * createContextMenu build the item around a CombineChangeSetsHandler created with the
 * CHANGESETS_SELECTION type.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class CombineChangeSetsMenuContribution : MenuContributionExtension
    {
        public CombineChangeSetsMenuContribution()
            : base(typeof(ChangeSetWrapper))
        {
        }

        /// <summary>
        /// A new item and handler are built on each call, so the handler is tied to the control
        /// passed in; the selection itself is not passed.
        /// </summary>
        private ContributedMenuItem createContextMenu(AbstractPendingChangesControl pcControl, PCTreeItemType type)
        {
            ContributedMenuItem combineChangeSetMenuItem = new ContributedMenuItem()
            {
                Header = FilesystemUIResourceUtil.CombineChangeSets_Menu,
                MenuGroup = MenuGroup.Utility,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.COMBINE_CHANGESET_ICON),
                Relevance = 80
            };

            CombineChangeSetsHandler handler = new CombineChangeSetsHandler(pcControl, type);

            combineChangeSetMenuItem.Command = handler.Command;

            combineChangeSetMenuItem.CommandBindings.Add(handler.Binding);

            return combineChangeSetMenuItem;
        }


        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }
            // Returns on the first wrapper that is not PC_OUTGOING or whose view hint is missing
            // or not TEAM_ADVISOR, so one such change set removes the entry for the whole
            // selection. For example, three qualifying change sets plus one with another context
            // hint give nothing.
            foreach (ChangeSetWrapper changesetWrapper in selection.SelectedElements)
            {
                if (!changesetWrapper.ContextHint.Equals(WrapperContext.PC_OUTGOING))
                    return;

                if (!changesetWrapper.ViewHint.HasValue || !changesetWrapper.ViewHint.Value.Equals(WrapperViewContext.TEAM_ADVISOR))
                    return;
            }

            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            if (pcControl == null)
            {
                return;
            }

            // The handler is given only the control and a type. This check just ensures the
            // control currently reports selected tree items.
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
