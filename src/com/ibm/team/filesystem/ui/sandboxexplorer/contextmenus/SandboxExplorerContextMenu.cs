/*
 * Builds the right-click menu for a tree view of sandbox files and folders, offering each entry
 * only when the selected tree items pass a set of checks. ExportSandboxExplorerContextMenu
 * collects the SandboxItemWrapper handles of the selected TreeItems and hands them, wrapped in a
 * Selection, to ContextMenuHelper. CreateMenuItems is the contribution entry point: it passes
 * selections made only of wrappers on to CreateSandboxContextMenu. That method reads the selection
 * again from the tree view and runs the predicate helpers to decide which Create...MenuItem
 * factories to call. The predicates cover shared, ignored, dirty, top-level, sibling, incoming,
 * outgoing and symlink-parent state. Each factory returns a ContributedMenuItem whose command
 * parameter is the tree view, and most attach a command binding built by
 * SandboxExplorerCommandHandlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using System.IO.Packaging;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus
{
    /**
	 * Contributes the context menu of the sandbox tree view.
	 */

    public class SandboxExplorerContextMenu : MenuContribution
    {
        /// <summary>
        /// Handles a context-menu request on the tree. It builds a list of wrappers from the tree's
        /// current selection, opens a fresh ContextMenu, and lets ContextMenuHelper fill that menu
        /// from a Selection built over the view and the list. The event is then marked handled.
        /// </summary>
        internal static void ExportSandboxExplorerContextMenu(System.Windows.Controls.ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Only SandboxItemWrapper handles are collected here, so the Selection built below
            // holds elements of that single type.
            List<SandboxItemWrapper> worksForSelected = new List<SandboxItemWrapper>();
            foreach (Object newSelected in selectedTreeView.GetSelectedItems())
            {
                // Selected entries that are not TreeItem instances are skipped without any error.
                if (newSelected is TreeItem)
                {
                    // The "as" cast yields null when the TreeItem's Handle is some other type, and
                    // the null check below then drops that entry.
                    SandboxItemWrapper aHandle = (newSelected as TreeItem).Handle as SandboxItemWrapper;
                    if (aHandle != null)
                    {
                        worksForSelected.Add(aHandle);
                    }
                }
            }
         
            // The menu is created already open and enabled, and the items are contributed to it
            // afterwards.
            ContextMenu aMenu = new ContextMenu();
            aMenu.IsOpen = true;
            aMenu.IsEnabled = true;
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<SandboxItemWrapper>(selectedTreeView, worksForSelected), aMenu);
            // Setting Handled on the ContextMenuEventArgs stops the event here, so the element's
            // own ContextMenu does not open for the same right-click.
            e.Handled = true;
        }

        /// <summary>
        /// Contributes items only when the selection comes from a CustomTreeView and every selected
        /// element is a SandboxItemWrapper. For any other selection the result collection is left
        /// untouched.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(SandboxItemWrapper)))
            {
                // The wrapper array is passed along, but the checks in CreateSandboxContextMenu
                // work from the tree view's GetSelectedItems list.
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as SandboxItemWrapper[], result);
            }
        }

        /// <summary>
        /// Appends entries to result block by block. The blocks are independent of one another, so
        /// a single selection can receive entries from several of them. Every predicate it calls
        /// loops over the same list of tree items and returns true for an empty list, because the
        /// loop never runs; AllAreSiblings likewise returns true for an empty list that is not
        /// null.
        /// </summary>
        private static void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<SandboxItemWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            // The predicates take these raw tree items. An entry that is not a SandboxTreeItem
            // makes all of them except AllHaveSameShareRoot return false at once.
            List<Object> selectedObjects = selectedTreeView.GetSelectedItems();

            // Refresh is offered unless some item has a symlink parent that
            // CanWorkInspiteOfSymlinkParent rejects.
            if (NoneHaveSymlinkParent(selectedObjects))
            {
                ContributedMenuItem refreshFileOrFolderItem = CreateRefreshFileOrFolderMenuItem(selectedTreeView);
                result.Add(refreshFileOrFolderItem);
            }

            // Deleting from the sandbox is never offered when the selection contains the current
            // sandbox root itself.
            if (SandboxNotIncluded(selectedObjects) && NoneHaveSymlinkParent(selectedObjects))
            {
                ContributedMenuItem deleteFromSandboxItem = CreateDeleteFromSandboxMenuItem(selectedTreeView);
                result.Add(deleteFromSandboxItem);

                // AllAreShared already rejects ignored items as well as unshared ones.
                // Add-to-ignore and move are therefore offered only for items that are shared and
                // not yet ignored.
                if (AllResourcesUnIgnored(selectedObjects) && AllAreShared(selectedObjects))
                {
                    // Adding to the ignore list is withheld from both top-level folders and
                    // top-level files.
                    if (NoneAreTopLevelFilesOrFolders(selectedObjects))
                    {
                        ContributedMenuItem addtoIgnoreItem = CreateAddToIgnoreMenuItem(selectedTreeView);
                        result.Add(addtoIgnoreItem);
                    }

                    // Move is withheld only from top-level folders, so a top-level file that
                    // passed the checks above still gets it.
                    if (NoneAreTopLevelFolders(selectedObjects))
                    {
                        ContributedMenuItem moveInSandboxItem = CreateMoveInSandboxMenuItem(selectedTreeView);
                        result.Add(moveInSandboxItem);
                    }
                }

                // For a non-empty selection this cannot overlap the block above, which required
                // every item to be unignored. Remove-from-ignore appears only when every item is
                // ignored.
                if (AllResourcesIgnored(selectedObjects))
                {
                    ContributedMenuItem removeFromIgnoreListItem = CreateRemoveFromIgnoreMenuItem(selectedTreeView);
                    result.Add(removeFromIgnoreListItem);
                }
            }


            // Lock and unlock need a selection made only of shared, non-ignored files. Any folder
            // in the selection removes both entries.
            if (AllAreFiles(selectedObjects) && AllAreShared(selectedObjects) && NoneHaveSymlinkParent(selectedObjects))
            {
                // Working set Context menu display
                ContributedMenuItem lockItem = CreateLockMenuItem(selectedTreeView);
                result.Add(lockItem);
                ContributedMenuItem unLockItem = CreateUnlockMenuItem(selectedTreeView);
                result.Add(unLockItem);

                // Check-in and undo also need one common share root and every file dirty. Because
                // && short-circuits, AllAreDirty's per-item property query runs only after the
                // share-root check passes.
                if (AllHaveSameShareRoot(selectedObjects) && AllAreDirty(selectedObjects))
                {
                    ContributedMenuItem checkInItem = CreateCheckInMenuItem(selectedTreeView);
                    result.Add(checkInItem);
                    ContributedMenuItem undoItem = CreateUndoMenuItem(selectedTreeView);
                    result.Add(undoItem);
                }
            }

            //check all are shared 
            //none have symlinks
            //all have outgoing
            if (AllAreShared(selectedObjects) && NoneHaveSymlinkParent(selectedObjects) && AllHaveOutgoing(selectedObjects))
            {
                // Deliver depends on the cached sync state. Every item, file or folder, must have
                // cached sync info marked Outgoing.
                ContributedMenuItem deliverItem = CreateDeliverMenuItem(selectedTreeView);
                result.Add(deliverItem);
            }

            //check all are shared 
            //none have symlinks
            //all have incoming
            //none are included in sandbox
            if (AllAreShared(selectedObjects) && NoneHaveSymlinkParent(selectedObjects) && SandboxNotIncluded(selectedObjects) && AllHaveIncoming(selectedObjects))
            {
                // Accept adds the sandbox-root exclusion to the same shape of check, and requires
                // cached sync info marked Incoming for every item.
                ContributedMenuItem acceptItem = CreateAcceptMenuItem(selectedTreeView);
                result.Add(acceptItem);
            }

            // Jazz folder Context menu display for top level folders
            if (AllAreTopLevelFolders(selectedObjects))
            {
                // For a selection made only of top-level folders, share is offered when all are
                // unshared and disconnect when all are shared. If the selection mixes the two
                // states, neither entry appears. A shared but ignored folder also fails both
                // tests.
                if (AllAreUnshared(selectedObjects))
                {
                    ContributedMenuItem shareMenuItem = CreateShareMenuItem(selectedTreeView, ShareTypes.FOLDER);
                    result.Add(shareMenuItem);
                }
                else if (AllAreShared(selectedObjects))
                {
                    ContributedMenuItem disconnectMenuItem = CreateDisconnectMenuItem(selectedTreeView);
                    result.Add(disconnectMenuItem);

                    // The repository result does not decide whether the delete entry appears. It
                    // only sets whether that entry is enabled.
                    bool allowRepoOperations = AllowRepositoryOperations(selectedObjects);

                    // Delete-from-repository also needs the notLoadedAs flag reported by
                    // SandboxUtil.IsTopLevelFolder to be false for every folder.
                    if (AllAreTopLevelFoldersAndNotLoadedAs(selectedObjects))
                    {
                        ContributedMenuItem repoOperationsItem = CreateDeleteFromRepositoryMenuItem(selectedTreeView, allowRepoOperations);
                        result.Add(repoOperationsItem);
                    }
                }
            }

            // Jazz folder Context menu display for siblings files
            if (AllAreFiles(selectedObjects) && AllAreSiblings(selectedObjects) && AllAreUnshared(selectedObjects))
            {
                // Files can be shared together only when they are all unshared and lie in the same
                // parent directory, as AllAreSiblings checks.
                ContributedMenuItem shareMenuItem = CreateShareMenuItem(selectedTreeView, ShareTypes.FILE);
                result.Add(shareMenuItem);
            }


            // Single selection Context menu display
            if (selectedObjects.Count == 1)
            {
                // This relies on the view's SelectedItem being the TreeItem of the single selected
                // entry. It reads that property rather than the entry in selectedObjects.
                TreeItem treeItem = (TreeItem)selectedTreeView.SelectedItem;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    // The properties entry is not offered for the current sandbox root.
                    if (!SandboxUtil.IsCurrentSandbox(wrapper))
                    {
                        if (!wrapper.HasSymlinkParent || CanWorkInspiteOfSymlinkParent(wrapper))
                        {
                            ContributedMenuItem propertiesItem = CreateJazzPropertiesMenuItem(selectedTreeView);
                            result.Add(propertiesItem);
                        }
                    }

                    // The FileSystemInfo may describe an item that has been removed from disk
                    // since the tree was filled. The Exists checks below look at the path as it is
                    // now.
                    FileSystemInfo info = wrapper.Handle; ;
                    if (info is DirectoryInfo && !Directory.Exists(info.FullName))
                    {
                        // The warning dialog is shown while the menu is still being built, and
                        // building goes on afterwards. A missing folder still gets the entries
                        // below.
                        MessageDialog.Warn(selectedTreeView, SandboxExplorerResources.FOLDER_DOES_NOT_EXIST_TITLE, string.Format(SandboxExplorerResources.FOLDER_DOES_NOT_EXIST_WARNING, info.FullName));
                    }
                    else if (info is FileInfo && !File.Exists(info.FullName))
                    {
                        MessageDialog.Warn(selectedTreeView, SandboxExplorerResources.FILE_DOES_NOT_EXIST_TITLE, string.Format(SandboxExplorerResources.FILE_DOES_NOT_EXIST_WARNING, info.FullName));
                    }

                    // Open in Windows Explorer is offered for any folder, including the sandbox
                    // root and folders that are not shared.
                    if (info is DirectoryInfo)
                    {
                        ContributedMenuItem openFolderItem = CreateOpenInWindowsExplorerMenuItem(selectedTreeView);
                        result.Add(openFolderItem);
                    }

                    // This uses the path-based overload of IsCurrentSandbox. The repository
                    // entries need the item to be shared and not to be the sandbox root.
                    if (!SandboxUtil.IsCurrentSandbox(info.FullName) && wrapper.IsShared)
                    {
                        if (!wrapper.HasSymlinkParent || CanWorkInspiteOfSymlinkParent(wrapper))
                        {
                            ITeamRepository repo = wrapper.Repository;
                            bool connected = false;

                            // connected is true only for a repository that exists, is logged in
                            // and reports no error. It enables or disables move and rename, but
                            // does not hide them.
                            if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN && repo.ErrorState == TeamRepositoryErrorState.NO_ERROR)
                            {
                                connected = true;
                            }

                            bool tlf;
                            // Move and rename are skipped only when IsTopLevelFolder returns true
                            // and sets its out flag to true. For example, a top-level folder whose
                            // flag comes back false gives !(true && false), which is true, so both
                            // entries are added. A nested file gives a false return, so both
                            // entries are added as well.
                            if (!(com.ibm.team.filesystem.client.SandboxUtil.IsTopLevelFolder(info, out tlf) && tlf))
                            {
                                // The connection state is passed as the enabled flag for this
                                // entry.
                                ContributedMenuItem moveInRepositoryItem = CreateMoveInRepositoryMenuItem(selectedTreeView, connected);
                                result.Add(moveInRepositoryItem);

                                // The header of the rename entry is chosen inside
                                // CreateRenameInRepositoryMenuItem from the view's current
                                // selection.
                                ContributedMenuItem renameInRepositoryItem = CreateRenameInRepositoryMenuItem(selectedTreeView, connected);
                                result.Add(renameInRepositoryItem);
                            }

                            // Compare and the three related-artifact entries are offered only for
                            // a single shared file, never for a folder.
                            if (info is FileInfo)
                            {
                                ContributedMenuItem compareWithItem = CreateCompareWithMenuItem(selectedTreeView);
                                result.Add(compareWithItem);

                                ContributedMenuItem openRelatedArtifactsLinkedToFile = CreateOpenRelatedArtifactsLinkedToFileMenuItem(selectedTreeView);
                                result.Add(openRelatedArtifactsLinkedToFile);

                                ContributedMenuItem addRelatedArtifactsToFile = CreateAddRelatedArtifactsToFileMenuItem(selectedTreeView);
                                result.Add(addRelatedArtifactsToFile);

                                ContributedMenuItem removeRelatedArtifactsLinkedToFile = CreateRemoveRelatedArtifactsLinkedToFileMenuItem(selectedTreeView);
                                result.Add(removeRelatedArtifactsLinkedToFile);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when every selected item is a SandboxTreeItem with a wrapper handle
        /// whose resource properties report Dirty. It stops with false at the first item that
        /// fails, and returns true for an empty list.
        /// </summary>
        private static bool AllAreDirty(List<Object> selectedObjects)
        {
            // The sandbox root is read once and is used both to resolve symlinked paths and as the
            // root of each properties query.
            string sandboxRoot = FilesystemClient.DefaultInstance.CurrentSandbox;
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;

                    String path;
                    // An item under a symlinked parent is looked up by the path that
                    // SandboxItemUtil.GetCanonicalPath derives with the sandbox root. Other items
                    // are looked up by their own full path.
                    if (wrapper.HasSymlinkParent)
                    {
                        path = SandboxItemUtil.GetCanonicalPath(wrapper, sandboxRoot);
                    }
                    else
                    {
                        path = wrapper.Handle.FullName;
                    }

                    // The properties are fetched from the filesystem client, one call per item.
                    // The result is used directly with no null check.
                    ResourcePropertiesDTO props = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxRoot, path, new NullProgressMonitor());
                    if (props.Dirty)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when every item is a SandboxTreeItem whose wrapper reports IsIgnored.
        /// Any other handle type gives false, and an empty list gives true.
        /// </summary>
        private static bool AllResourcesIgnored(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (((SandboxItemWrapper)item.Handle).IsIgnored)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The mirror of AllResourcesIgnored. It returns false as soon as an item is ignored, is
        /// not a SandboxTreeItem, or holds a handle that is not a wrapper.
        /// </summary>
        private static bool AllResourcesUnIgnored(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (((SandboxItemWrapper)item.Handle).IsIgnored)
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when any selected wrapper is the current sandbox, as judged by
        /// SandboxUtil.IsCurrentSandbox. Non-wrapper handles and non-tree items also give false.
        /// </summary>
        private static bool SandboxNotIncluded(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (SandboxUtil.IsCurrentSandbox(item.Handle as SandboxItemWrapper))
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The first wrapper's share root becomes the reference, and every later item must map to a
        /// share root that ResilientPath.Equals treats as equal. For example, two files under root
        /// R pass, while a third under another root returns false. Selecting the sandbox root
        /// itself fails at once.
        /// </summary>
        private static bool AllHaveSameShareRoot(List<Object> selectedObjects)
        {
            string shareRoot = null;

            foreach (Object selectedObject in selectedObjects)
            {
                // Unlike the other predicates, an item whose handle is not a SandboxItemWrapper is
                // passed over here rather than rejected.
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    FileSystemInfo wrapper = (item.Handle as SandboxItemWrapper).Handle;

                    // The sandbox root is compared with ResilientPath.Equals rather than plain
                    // string equality.
                    if (ResilientPath.Equals(wrapper.FullName, FilesystemClient.DefaultInstance.CurrentSandbox))
                    {
                        return false;
                    }

                    if (shareRoot == null)
                    {
                        shareRoot = SandboxUtil.GetShareRoot(wrapper.FullName);
                    }
                    else
                    {
                        if (!ResilientPath.Equals(shareRoot, SandboxUtil.GetShareRoot(wrapper.FullName)))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when every wrapper's FileSystemInfo is a FileInfo. A single DirectoryInfo, a
        /// non-wrapper handle, or an entry that is not a SandboxTreeItem gives false.
        /// </summary>
        private static bool AllAreFiles(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if ((item.Handle as SandboxItemWrapper).Handle is FileInfo)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private static bool AllAreFolders(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if ((item.Handle as SandboxItemWrapper).Handle is DirectoryInfo)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks that every selected item has the same parent directory, returning false for a
        /// null list. The first item's parent is kept as the reference. For example, C:\s\a.txt and
        /// C:\s\b.txt both give C:\s and pass, while adding C:\s\d\c.txt gives C:\s\d and fails.
        /// </summary>
        public static bool AllAreSiblings(List<Object> selectedObjects)
        {
            if (selectedObjects == null)
            {
                return false;
            }

            String previous = null;

            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    FileSystemInfo wrapper = (item.Handle as SandboxItemWrapper).Handle;

                    // An item with a null or empty full name cannot be placed in any directory, so
                    // the check fails.
                    if (String.IsNullOrEmpty(wrapper.FullName))
                    {
                        return false;
                    }

                    if (previous == null)
                    {
                        previous = ResilientPath.GetDirectoryName(wrapper.FullName);
                        // If the first item's parent directory comes back null or empty, there is
                        // nothing to compare against and the check fails.
                        if (String.IsNullOrEmpty(previous))
                        {
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Later parents are compared with String.Equals, which is ordinal and
                    // case-sensitive. This differs from the ResilientPath.Equals comparisons used
                    // elsewhere in this class.
                    if (previous.Equals(ResilientPath.GetDirectoryName(wrapper.FullName)))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false for an entry that is not a SandboxTreeItem, or for a wrapper whose symlink
        /// parent CanWorkInspiteOfSymlinkParent rejects. Handles that are not wrappers pass.
        /// </summary>
        private static bool NoneHaveSymlinkParent(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
                    if (wrapper.HasSymlinkParent && !CanWorkInspiteOfSymlinkParent(wrapper))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Items without a symlink parent always pass. For a symlinked item, the canonical path
        /// must be reported as aliased and must be the sandbox root or lie beneath it. For example,
        /// with root C:\sb an aliased C:\sb\p\x passes, while C:\other\x fails.
        /// </summary>
        private static bool CanWorkInspiteOfSymlinkParent(SandboxItemWrapper wrapper)
        {
            String sandboxRoot = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (wrapper.HasSymlinkParent)
            {
                bool aliased;
                String aCanonicalPath = SandboxItemUtil.GetCanonicalPath(wrapper, out aliased);
                if (!aliased || !ResilientPath.IsSameOrChildOf(aCanonicalPath, sandboxRoot))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the single-argument SandboxUtil.IsTopLevelFolder accepts every wrapper's
        /// FileSystemInfo. Entries that are not tree items or wrappers fail.
        /// </summary>
        private static bool AllAreTopLevelFolders(List<Object> selectedObjects)
        {

            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (SandboxUtil.IsTopLevelFolder((item.Handle as SandboxItemWrapper).Handle))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like AllAreTopLevelFolders, but uses the overload with an out flag. Each folder must be
        /// top-level and must also report notLoadedAs as false. Both CreateSandboxContextMenu and
        /// CreateRenameInRepositoryMenuItem rely on this result.
        /// </summary>
        private static bool AllAreTopLevelFoldersAndNotLoadedAs(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    FileSystemInfo info = ((SandboxItemWrapper)item.Handle).Handle;
                    bool notLoadedAs = false;
                    // A top-level folder whose flag comes back true fails in the same way as a
                    // folder that is not top-level.
                    if (SandboxUtil.IsTopLevelFolder(info, out notLoadedAs))
                    {
                        if (!notLoadedAs)
                        {
                            continue;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false as soon as any wrapper is a top-level folder. Files, including top-level
        /// files, pass.
        /// </summary>
        private static bool NoneAreTopLevelFolders(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (SandboxUtil.IsTopLevelFolder((item.Handle as SandboxItemWrapper).Handle))
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than NoneAreTopLevelFolders. It also rejects any item that
        /// SandboxUtil.IsTopLevelFile accepts by full path.
        /// </summary>
        private static bool NoneAreTopLevelFilesOrFolders(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    FileSystemInfo info = (item.Handle as SandboxItemWrapper).Handle;

                    if (SandboxUtil.IsTopLevelFolder(info) || SandboxUtil.IsTopLevelFile(info.FullName))
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only IsShared is tested here. An unshared item that is ignored still counts as unshared.
        /// </summary>
        private static bool AllAreUnshared(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    if (((SandboxItemWrapper)item.Handle).IsShared)
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An item counts as shared here only when IsShared is true and IsIgnored is false. A
        /// shared but ignored item therefore fails both this check and AllAreUnshared.
        /// </summary>
        private static bool AllAreShared(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
                    if (!wrapper.IsShared)
                    {
                        return false;
                    }

                    if (!wrapper.IsIgnored)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads cached sync state, not fresh repository state. Files use GetSandboxItemSyncInfo
        /// and folders use GetSandboxItemSyncInfoForFolder. An ignored item, a missing cache entry,
        /// or any other FileSystemInfo type gives false.
        /// </summary>
        private static bool AllHaveOutgoing(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;

                    if (wrapper.IsIgnored)
                    {
                        return false;
                    }

                    FileSystemInfo info = wrapper.Handle;
                    SandboxItemSyncInfo syncInfo = null;
                    if (info is FileInfo)
                    {
                        FileInfo file = info as FileInfo;
                        syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(file.FullName);
                    }
                    else if (info is DirectoryInfo)
                    {
                        DirectoryInfo dir = info as DirectoryInfo;
                        syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoForFolder(dir.FullName);
                    }

                    // A null entry, meaning the cache holds nothing for this path, is treated as
                    // having no outgoing change.
                    if (syncInfo == null)
                    {
                        return false;
                    }

                    if (syncInfo.Outgoing)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The same cache lookup as AllHaveOutgoing, with the same rejection of ignored items and
        /// null entries, but it tests the Incoming flag.
        /// </summary>
        private static bool AllHaveIncoming(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;

                    if (wrapper.IsIgnored)
                    {
                        return false;
                    }

                    FileSystemInfo info = wrapper.Handle;
                    SandboxItemSyncInfo syncInfo = null;
                    if (info is FileInfo)
                    {
                        FileInfo file = info as FileInfo;
                        syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(file.FullName);
                    }
                    else if (info is DirectoryInfo)
                    {
                        DirectoryInfo dir = info as DirectoryInfo;
                        syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoForFolder(dir.FullName);
                    }

                    if (syncInfo == null)
                    {
                        return false;
                    }

                    if (syncInfo.Incoming)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same logged-in, no-error test as the single-selection branch, but to every
        /// selected item. It also requires each item to be shared. Any failure gives false, and an
        /// empty list gives true.
        /// </summary>
        private static bool AllowRepositoryOperations(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem item = selectedObject as SandboxTreeItem;

                if (item == null)
                {
                    return false;
                }

                if (item.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
                    if (!wrapper.IsShared)
                    {
                        return false;
                    }

                    if (wrapper.Repository != null && wrapper.Repository.State == TeamRepositoryState.LOGGED_IN && wrapper.Repository.ErrorState == TeamRepositoryErrorState.NO_ERROR)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The header depends on shareType: FILE gives SHARE_FILES_MENU, and any other value gives
        /// the folders header. The same shareType is passed into the command binding.
        /// </summary>
        private static ContributedMenuItem CreateShareMenuItem(CustomTreeView selectedTreeView, ShareTypes shareType)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.ShareInRepository,
                Header = (shareType == ShareTypes.FILE) ? SandboxExplorerResources.SHARE_FILES_MENU : SandboxExplorerResources.SHARE_FOLDERS_IN_JAZZ_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateShareCommandBinding(selectedTreeView, shareType) },
                MenuGroup = MenuGroup.Manage,
                Relevance = 70,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.SHARE_OVR),
            };
            return item;
        }

        /// <summary>
        /// Check-in sits in the ACTIONS group and is always enabled once CreateSandboxContextMenu
        /// adds it.
        /// </summary>
        private static ContributedMenuItem CreateCheckInMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.CheckIn,
                Header = SandboxExplorerResources.CHECK_IN_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateCheckInCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 4,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_CHECK_IN_RESOURCE),
            };
            return item;
        }

        /// <summary>
        /// Deliver is built the same way as check-in, with its own command, binding and icon.
        /// </summary>
        private static ContributedMenuItem CreateDeliverMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Deliver,
                Header = SandboxExplorerResources.DELIVER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateDeliverCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 2,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_DELIVER_RESOURCE),
            };
            return item;
        }

        /// <summary>
        /// Accept is always enabled. Whether it appears at all is decided by the incoming-change
        /// check in the caller.
        /// </summary>
        private static ContributedMenuItem CreateAcceptMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Accept,
                Header = SandboxExplorerResources.ACCEPT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateAcceptCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 1,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACCEPT_OVR),
            };
            return item;
        }

        /// <summary>
        /// Undo is added only together with check-in, after the dirty and share-root checks.
        /// </summary>
        private static ContributedMenuItem CreateUndoMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Undo,
                Header = SandboxExplorerResources.UNDO_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateUndoCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 3,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.UNDO_OVR),
            };
            return item;
        }

        /// <summary>
        /// Builds a parent entry with no command of its own and two child entries, compare with
        /// remote and compare with previous. Each child carries its own command and binding.
        /// </summary>
        private static ContributedMenuItem CreateCompareWithMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Header = SandboxExplorerResources.COMPARE_WITH_MENU,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 1
            };

            ContributedMenuItem remote = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.CompareWithRemote,
                Header = SandboxExplorerResources.CompareWithRemote,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
            };
            item.MenuGroup = MenuGroup.ACTIONS;
            item.Relevance = 1;
            item.Items.Add(remote);
            // The binding goes on the child entry, which is the one that carries the
            // CompareWithRemote command.
            remote.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateCompareWithRemoteCommandBinding(selectedTreeView));

            ContributedMenuItem prev = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.CompareWithPrevious,
                Header = SandboxExplorerResources.PREVIOUS_SUB_MENU,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
            };
            item.MenuGroup = MenuGroup.ACTIONS;
            item.Relevance = 1;
            item.Items.Add(prev);
            // The previous-version binding is added to its own child in the same way.
            prev.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateCompareWithPreviousCommandBinding(selectedTreeView));

            return item;
        }

        /// <summary>
        /// Lock and unlock share the EDITING group and are always added together.
        /// </summary>
        private static ContributedMenuItem CreateLockMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Lock,
                Header = SandboxExplorerResources.LOCK_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateLockCommandBinding(selectedTreeView) },
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE),
                MenuGroup = MenuGroup.EDITING,
                Relevance = 9,
            };
            return item;
        }

        private static ContributedMenuItem CreateUnlockMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Unlock,
                Header = SandboxExplorerResources.UNLOCK_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateUnlockCommandBinding(selectedTreeView) },
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_UNLOCK_RESOURCE),
                MenuGroup = MenuGroup.EDITING,
                Relevance = 8,
            };
            return item;
        }

        /// <summary>
        /// Add-to-ignore is reached only for shared, unignored items that are not top-level.
        /// </summary>
        private static ContributedMenuItem CreateAddToIgnoreMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.AddToIgnore,
                Header = SandboxExplorerResources.ADD_TO_IGNORE_LIST_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateAddToIgnoreListCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 3,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ADD_TO_IGNORELIST_OVR),
            };
            return item;
        }

        /// <summary>
        /// Remove-from-ignore is reached only when every selected item is already ignored.
        /// </summary>
        private static ContributedMenuItem CreateRemoveFromIgnoreMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.RemoveFromIgnore,
                Header = SandboxExplorerResources.REMOVE_FROM_IGNORE_LIST_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateRemoveFromIgnoreListCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 2,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.REMOVE_IGNORELIST_OVR),
            };
            return item;
        }

        /// <summary>
        /// Uses the MoveTopLevelInRepository command. The enabled state comes from the caller,
        /// which passes its connection check.
        /// </summary>
        private static ContributedMenuItem CreateMoveInRepositoryMenuItem(CustomTreeView selectedTreeView, bool allowRepoOperations)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.MoveTopLevelInRepository,
                Header = SandboxExplorerResources.MOVE_IN_REPOSITORY_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateMoveInRepositoryCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 160,
                IsEnabled = allowRepoOperations,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.MOVE_GENERIC_OVR),
            };
            return item;
        }

        /// <summary>
        /// This sandbox move entry uses the MoveInRepository command with the move-file-or-folder
        /// binding, and is always enabled.
        /// </summary>
        private static ContributedMenuItem CreateMoveInSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.MoveInRepository,
                Header = SandboxExplorerResources.MOVE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateMoveFileOrFolderCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 150,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.MOVE_GENERIC_OVR),
            };
            return item;
        }

        /// <summary>
        /// The header depends on the view's current selection. If
        /// AllAreTopLevelFoldersAndNotLoadedAs accepts it, the repository-rename header is used;
        /// otherwise the plain rename header is used. For example, a nested file gets RENAME_MENU.
        /// </summary>
        private static ContributedMenuItem CreateRenameInRepositoryMenuItem(CustomTreeView selectedTreeView, bool allowRepoOperations)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = SandboxExplorerCommands.RenameInRepository;
            if (AllAreTopLevelFoldersAndNotLoadedAs(selectedTreeView.GetSelectedItems()))
            {
                item.Header = SandboxExplorerResources.RENAME_IN_REPOSITORY_MENU;
            }
            else
            {
                item.Header = SandboxExplorerResources.RENAME_MENU;
            }
            item.CommandParameter = selectedTreeView;
            item.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateRenameFileOrFolderCommandBinding(selectedTreeView));
            item.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            item.Relevance = 100;
            // The entry stays visible, but it is disabled when the repository is not connected.
            item.IsEnabled = allowRepoOperations;
            item.Icon = SCMImageCollection.GetImage(SCMImageCollection.RENAME_OVR);
            return item;
        }

        /// <summary>
        /// Delete-from-sandbox loads its icon by file name and is always enabled.
        /// </summary>
        private static ContributedMenuItem CreateDeleteFromSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.DeleteFromSandbox,
                Header = SandboxExplorerResources.DELETE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateDeleteFromSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 120,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage("delete_edit.gif"),
            };
            return item;
        }

        /// <summary>
        /// Delete-from-repository uses the same icon as delete-from-sandbox. Its enabled state
        /// comes from AllowRepositoryOperations.
        /// </summary>
        private static ContributedMenuItem CreateDeleteFromRepositoryMenuItem(CustomTreeView selectedTreeView, bool allowRepoOperations)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.DeleteFromRepository,
                Header = SandboxExplorerResources.DeleteFromRepository_Menu,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateDeleteFileOrFolderCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 90,
                IsEnabled = allowRepoOperations,
                Icon = SCMImageCollection.GetImage("delete_edit.gif")
            };
            return item;
        }

        /// <summary>
        /// The properties entry sits in the LOWEST_LEVEL group and is reached only for a single
        /// selection that is not the sandbox root.
        /// </summary>
        private static ContributedMenuItem CreateJazzPropertiesMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.JazzProperties,
                Header = SandboxExplorerResources.JAZZ_PROPERTIES_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateJazzPropertiesCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.LOWEST_LEVEL,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.PROPERTIES_OVER),
                Relevance = 50,
            };
            return item;
        }

        /// <summary>
        /// Refresh is also placed in the LOWEST_LEVEL group and loads its icon by file name.
        /// </summary>
        private static ContributedMenuItem CreateRefreshFileOrFolderMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.Refresh,
                Header = SandboxExplorerResources.Refresh_Menu,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateRefreshFileOrFolderCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.LOWEST_LEVEL,
                Relevance = 40,
                Icon = SCMImageCollection.GetImage("refresh_co.gif"),
            };
            return item;
        }

        /// <summary>
        /// Disconnect sits in the Utility group and is reached only for top-level folders that are
        /// all shared.
        /// </summary>
        private static ContributedMenuItem CreateDisconnectMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.DisconnectFromRepository,
                Header = SandboxExplorerResources.DISCONNECT_PROJECTS_FROM_JAZZ_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateDisconnectCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.Utility,
                Relevance = 69,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.DISCONNECT_OVR),
            };
            return item;
        }

        /// <summary>
        /// The Explorer entry goes into the OPEN group and is reached for any single selected
        /// folder.
        /// </summary>
        private static ContributedMenuItem CreateOpenInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.OpenInWindowsExplorer,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON),
                Header = SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateOpenInWindowsExplorerCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 85
            };
            return item;
        }

        /// <summary>
        /// The three related-artifact entries share the LOWER_LEVEL group, have no icon, and are
        /// each bound to their own handler.
        /// </summary>
        private static ContributedMenuItem CreateOpenRelatedArtifactsLinkedToFileMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.OpenRelatedArtifactsLinkedToFile,
                Header = SandboxExplorerResources.OpenRelatedArtifactsLinkedToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.LOWER_LEVEL,
                Relevance = 3,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateOpenRelatedArtifactsLinkedToFileCommandBinding(selectedTreeView) }
            };
            return item;
        }

        private static ContributedMenuItem CreateAddRelatedArtifactsToFileMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.AddRelatedArtifactsToFile,
                Header = SandboxExplorerResources.AddRelatedArtifactsToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.LOWER_LEVEL,
                Relevance = 2,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateAddRelatedArtifactsToFileCommandBinding(selectedTreeView) }
            };
            return item;
        }

        private static ContributedMenuItem CreateRemoveRelatedArtifactsLinkedToFileMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = SandboxExplorerCommands.RemoveRelatedArtifactsLinkedToFile,
                Header = SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.LOWER_LEVEL,
                Relevance = 1,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateRemoveRelatedArtifactsLinkedToFileCommandBinding(selectedTreeView) }
            };
            return item;
        }
    }
}
