using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.ui.menucontribution;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changesummary.ui.menu
{
    internal class DetailPaneViewItemContextMenu
    {
        /// <summary>
        /// Returns an array of contributed menu items based on a selection collection of
        /// per-file and per-folder entries in the details pane
        /// </summary>
        /// <param name="contextMenu">The context menu control</param>
        /// <param name="parent">parent of the context menu</param>
        /// <param name="csViewModel">Change Summary viewer (i.e. model) object</param>
        /// <param name="selectedItems">List of selected (i.e. highlighted) items in the detals pane</param>
        /// <returns>An array of context menu items </returns>
        public static ContributedMenuItem[] GetContributedContextMenu(ContextMenu contextMenu,
                                                                      DependencyObject parent,
                                                                      ChangeSummaryViewModel csViewModel,
                                                                      List<DetailPaneViewItem> selectedItems)
        {
            // Returns null rather than an empty array when nothing is selected or no view model is
            // present, so callers must handle a null result.
            if (selectedItems == null || selectedItems.Count == 0 || csViewModel == null)
                return null;

            // Capacity of three fits only the items that do not depend on change sets; the list
            // grows when the two external-view items are added.
            List<ContributedMenuItem> contributedMenuList = new List<ContributedMenuItem>(3);
            // The passed menu is emptied here even though the items are returned to the caller
            // rather than added to it.
            contextMenu.Items.Clear();

            string repositoryUri = csViewModel.RepositoryURI;

            // "Open In Compare Editor" menu item applies only when one item is slected. So we add a menu item
            //      and the command binding and disable it when evaluation does not addhere to the single item,
            //      one entry type, one repository condition
            ContributedMenuItem openInCompareEditorCMenuItem = new ContributedMenuItem();


            RoutedUICommand openInCompareEditorCommand = ChangeSummaryViewCommands.OpenInCompareEditorCommand;
            openInCompareEditorCMenuItem.Command = openInCompareEditorCommand;
            string cmdText = openInCompareEditorCommand.Text;
            openInCompareEditorCMenuItem.Header = cmdText;
            // The handler and its binding are attached only for exactly one selection; with zero
            // or several items the entry still appears but stays disabled and has no binding to
            // run.
            if (selectedItems.Count == 1)
            {
                openInCompareEditorCMenuItem.CommandBindings.Add(
                        (new OpenInCompareEditorCommandHandler(parent,
                                                               openInCompareEditorCommand,
                                                               csViewModel,
                                                               selectedItems[0].ReviewEntry,
                                                               repositoryUri)).Binding);
                openInCompareEditorCMenuItem.IsEnabled = true;
            }
            else
            {
                openInCompareEditorCMenuItem.IsEnabled = false;
            }
            // Relevance 20 versus 15 below orders the two compare entries within the COMPARE_ITEMS
            // group.
            openInCompareEditorCMenuItem.Relevance = 20;
            openInCompareEditorCMenuItem.MenuGroup = (MenuGroup)MenuGroupsForMenu.COMPARE_ITEMS;
            contributedMenuList.Add(openInCompareEditorCMenuItem);

            // "Compare with each other" menu item applies only when two items are slected. So we add a menu item
            //      and the command binding and disable it when evaluation does not addhere to the two item,
            //      one entry type, one repository condition
            ContributedMenuItem cmpWithEachOtherCMenuItem = new ContributedMenuItem();
            RoutedUICommand cmpWithEachOtherCommand = ChangeSummaryViewCommands.CompareWithEachOtherCommand;
            cmpWithEachOtherCMenuItem.Command = cmpWithEachOtherCommand;
            cmdText = cmpWithEachOtherCommand.Text;
            cmpWithEachOtherCMenuItem.Header = cmdText;
            // Exactly two items are needed because the handler takes the first and second selected
            // entries as the two sides of the comparison.
            if (selectedItems.Count == 2)
            {
                cmpWithEachOtherCMenuItem.CommandBindings.Add(
                        (new CompareWithOtherCommandHandler(parent, cmpWithEachOtherCommand, repositoryUri,
                                                            selectedItems[0].ReviewEntry,
                                                            selectedItems[1].ReviewEntry)).Binding);
                cmpWithEachOtherCMenuItem.IsEnabled = true;
            }
            else
            {
                cmpWithEachOtherCMenuItem.IsEnabled = false;
            }
            cmpWithEachOtherCMenuItem.Relevance = 15;
            cmpWithEachOtherCMenuItem.MenuGroup = (MenuGroup)MenuGroupsForMenu.COMPARE_ITEMS;
            contributedMenuList.Add(cmpWithEachOtherCMenuItem);

            // "Open Change Set" applies only for Change Sets not for work-items, baselines and other types..
            //      in details pane
            List<ChangeSetWrapper> changeSetWrapperList = new List<ChangeSetWrapper>(selectedItems.Count);
            // Entries whose ItemId has no change set in the model are skipped, so the list can be
            // shorter than the selection or empty.
            foreach (DetailPaneViewItem dpViewItem in selectedItems)
            {
                ChangeSetWrapper csWrapper = GetChangeSetWrapperForSelection(csViewModel, dpViewItem.ReviewEntry);
                if (csWrapper != null)
                {
                    // The view hint is set on the wrapper object taken from the model's map, so
                    // the change is visible to anything else that holds that same wrapper.
                    csWrapper.ViewHint = WrapperViewContext.WORKITEM_LIST;
                    changeSetWrapperList.Add(csWrapper);
                }
            }

            // We add the "Open Change Set" menu item in the Change Summary view's Show In Other Views context menu
            //      since the handling will be same
            IChangeSummaryViewProvider csViewProvider = ChangeSummaryUtil.GetChangeSummaryViewProvider();
            // With no matching change sets the external-view entries are left out entirely instead
            // of shown disabled.
            if (csViewProvider != null && changeSetWrapperList.Count > 0)
            {
                OpenChangeSummaryItemHandler csCMenu = new OpenChangeSummaryItemHandler(parent,
                                                                                        csViewProvider,
                                                                                        changeSetWrapperList.ToArray());

                ContributedMenuItem changeSummaryViewCItem = csCMenu.ContributedMenuItem;

                changeSummaryViewCItem.MenuGroup = (MenuGroup)MenuGroupsForMenu.EXT_VIEWS;
                contributedMenuList.Add(changeSummaryViewCItem);
            }

            // We add the "Open Change Set" menu item in the Change Set Ext viewer's Show In Other Views context menu
            //      since the handling will be same
            IChangeSetExplorerViewProvider csExtViewer = ChangeSummaryUtil.GetChangeExplorerViewProvider();
            if (csExtViewer != null && changeSetWrapperList.Count > 0)
            {
                OpenChangeSetMenuContribution openCSMenuContribution = new OpenChangeSetMenuContribution(csExtViewer);
                Selection selectionForCSViewer = Selection.Create<ChangeSetWrapper>(parent, changeSetWrapperList);
                ContributedMenuItem changeSetViewerCItem =
                                                openCSMenuContribution.GetContributedMenuItem(selectionForCSViewer);
                // The contribution may decline the selection and return null, in which case no
                // entry is added.
                if (changeSetViewerCItem != null)
                {
                    changeSetViewerCItem.MenuGroup = (MenuGroup)MenuGroupsForMenu.EXT_VIEWS;

                    contributedMenuList.Add(changeSetViewerCItem);
                }
            }

            return contributedMenuList.ToArray();
        }

        /// <summary>
        /// The (only) change set wrapper is extracted from the change summary viewer model based on the
        /// change set ID in the change summary review entry
        /// </summary>
        /// <param name="csViewModel">Change Summary viewer model</param>
        /// <param name="entry">Change summary review entry</param>
        /// <returns>Change set wrapper if found else null</returns>
        private static ChangeSetWrapper GetChangeSetWrapperForSelection(ChangeSummaryViewModel csViewModel,
                                                                        ChangeSummaryReviewEntry entry)
        {
            System.Collections.Generic.IDictionary<string, ChangeSetWrapper> csWrapperMap = csViewModel.CsId2CsWrapperMap;

            // ContainsKey guards the indexer, which would throw KeyNotFoundException for an
            // unknown ItemId; a null entry or null map also yields null.
            if (entry != null && csWrapperMap != null && csWrapperMap.ContainsKey(entry.ItemId))
            {
                return csWrapperMap[entry.ItemId];
            }
            return null;
        }
    }
}
