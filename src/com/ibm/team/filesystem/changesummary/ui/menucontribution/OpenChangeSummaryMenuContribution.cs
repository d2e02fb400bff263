/*
 * Adds an open-change-summary item to a context menu when the selection consists entirely of
 * change set wrappers or entirely of port wrappers. Change set wrappers are passed through
 * unchanged. Each port is turned into a new ChangeSetWrapper built from its source change set sync
 * DTO plus the port's workspace and component. The wrappers are handed, with the parent view and
 * the injected view provider, to OpenChangeSummaryItemHandler, which supplies the menu item. Mixed
 * selections contribute nothing.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.changesummary.ui.menucontribution
{
    public class OpenChangeSummaryMenuContribution : MenuContribution
    {
        #region Data Members

        /// <summary>
        /// Not used by this class itself; it is passed through to each OpenChangeSummaryItemHandler
        /// created for a menu.
        /// </summary>
        private readonly IChangeSummaryViewProvider m_csViewProvider;
        #endregion Data Members

        #region Constructors

        public OpenChangeSummaryMenuContribution(IChangeSummaryViewProvider csViewProvider)
        {
            m_csViewProvider = csViewProvider;
        }
        #endregion Constructors

        #region MenuContribution Members

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            bool isChangesetSelected = false;
            bool isPortSelected = false;
            // The change set test is made first, so the port branch runs only when the selection
            // is not all change sets.
            if (selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                isChangesetSelected = true;
            }
            else if (selection.AreAllOfType(typeof(PortWrapper)))
            {
                isPortSelected = true;
            }

            if (!isChangesetSelected && !isPortSelected)
            {
                return;
            }

            // The capacity matches the selection size, because each selected element yields at
            // most one wrapper.
            List<ChangeSetWrapper> wrappersToPass = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            if (isChangesetSelected)
            {
                foreach (object selectedElement in selection.SelectedElements)
                {
                    if (selectedElement is ChangeSetWrapper)
                    {
                        ChangeSetWrapper changeSetWrapper = selectedElement as ChangeSetWrapper;
                        // One change set shown in the baseline browser suppresses the whole menu
                        // item, even when other wrappers were already collected.
                        if (changeSetWrapper.ViewHint != null && changeSetWrapper.ViewHint == WrapperViewContext.BaselineBrowser)
                        {
                            return;
                        }
                        wrappersToPass.Add(changeSetWrapper);
                    }
                }
            }
            else
            {
                foreach (object selectedElement in selection.SelectedElements)
                {
                    if (selectedElement is PortWrapper)
                    {
                        PortWrapper portWrapper = selectedElement as PortWrapper;
                        ChangeSetSyncDTO changeSetSyncDTO = portWrapper.SourceChangeSet;
                        // The history-context wrapper is built from the port's source change set
                        // DTO, while the workspace and component come from the port itself.
                        ChangeSetWrapper changeSetWrapper = new ChangeSetWrapper(changeSetSyncDTO.RepositoryUrl, portWrapper.Workspace.ItemId, portWrapper.ComponentWrapper.ComponentId, 
                                                    portWrapper.ComponentWrapper.ComponentName, changeSetSyncDTO.ChangeSetItemId, changeSetSyncDTO.ChangeSetComment, 
                                                    changeSetSyncDTO.AuthorContributorItemId, changeSetSyncDTO.AuthorContributorName, 
                                                    changeSetSyncDTO.LastChangeFormattedDate, null, WrapperContext.History, null);
                        wrappersToPass.Add(changeSetWrapper);
                    }
                }
            }

            // The handler receives all collected wrappers at once, so a single menu item acts on
            // the whole selection.
            OpenChangeSummaryItemHandler itemHandler = new OpenChangeSummaryItemHandler(selection.ParentView, m_csViewProvider, wrappersToPass.ToArray());
            result.Add(itemHandler.ContributedMenuItem);
        }
        #endregion MenuContribution Members
    }
}
