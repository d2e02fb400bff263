/*
 * Locks the items selected in either a file browser page or a file search result list, against a
 * stream found through the lock cache of the first selected item. CreateOperation finds that
 * stream. If there is none, it shows an error dialog and returns null; otherwise it wraps the
 * non-null selected items in the nested operation. The operation turns each item into a ParmsLock
 * that names the stream, the item's component and its versionable, and sends them all in one
 * LockResources call. EvaluateCanExecute enables the command separately for each control type, and
 * PostRun refreshes the lock status of the selection afterwards.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.filemenu.handlers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.filebrowser;
using com.ibm.team.scm.ui.usercontrols.filesearch;
using System.Linq;

namespace com.ibm.team.scm.ui.filemenu.handlers
{
    /// <summary>
    /// A command handler for locking items in the File Browser.
    /// </summary>
    public class LockRepositoryFileHandler : OperationCommandHandler
    {
        /// <summary>
        /// Default initializer.
        /// </summary>
        /// <param name="parentControl"></param>
        public LockRepositoryFileHandler(System.Windows.DependencyObject parentControl)
            : base(parentControl, new RoutedUICommand())
        {
        }

        /// <summary>
        /// The same resource also titles the error dialogs that CreateOperation shows.
        /// </summary>
        public override string ActionTitle
        {
            get { return SCMUILibraryResources.LockResourcesTitle; }
        }

        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.LockResourcesFailed; }
        }

        /// <summary>
        /// Returns null, so no operation runs, when the parent is neither supported control, when
        /// nothing is selected, or when no target stream is found; only the last case shows a
        /// dialog.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                List<RepositoryItemViewModel> items = (ParentControl as FileBrowserListViewPage).SelectedNodes;
                List<RepositoryItemViewModel> itemsToUse = new List<RepositoryItemViewModel>();
                if (items.Count > 0)
                {
                    RepositoryItemViewModel itemOne = items[0];
                    // Only the first item's cache is asked, and the stream id it yields is applied
                    // to every selected item.
                    LockedRepositoryItemsCache lockedItemCache = itemOne.Input.LockedItemsCache;
                    // A null or empty id means no stream was found and leads to the error branch
                    // below.
                    string txtTargetStreamId = lockedItemCache.FindTargetStreamInBackground(ParentControl);

                    // No target stream, exit
                    if (string.IsNullOrEmpty(txtTargetStreamId))
                    {
                        // A detailed message saying the target is not a stream is shown when the
                        // cache reports that case; any other failure gets the plain failure
                        // message.
                        if (itemOne.Input.LockedItemsCache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }
                        else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed);
                        }
                        return null;
                    }

                    // Null selection entries are skipped, and itemsToUse keeps the selection
                    // order.
                    foreach (RepositoryItemViewModel t in items)
                    {
                        if (t != null)
                        {
                            itemsToUse.Add(t);
                        }
                    }
                    // This overload stores the list in filesToLock, which Run checks first.
                    return new LockRepositoryFileOperation(itemsToUse, txtTargetStreamId);
                }
            }
            else if (ParentControl is FileResultListView)
            {
                // This branch does the same work as the browser branch, but reads the cache
                // straight from the FileViewObject rather than through Input.
                List<FileViewObject> items = (ParentControl as FileResultListView).SelectedNodes;
                List<FileViewObject> itemsToUse = new List<FileViewObject>();
                if (items.Count > 0)
                {
                    FileViewObject itemOne = items[0];
                    LockedRepositoryItemsCache lockedItemCache = itemOne.LockedItemsCache;
                    string txtTargetStreamId = lockedItemCache.FindTargetStreamInBackground(ParentControl);

                    // No target stream, exit
                    if (string.IsNullOrEmpty(txtTargetStreamId))
                    {
                        if (lockedItemCache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }
                        else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed);
                        }
                        return null;
                    }

                    // Same null filtering as the browser branch, written with LINQ.
                    itemsToUse.AddRange(items.Where(selItem => selItem != null));
                    // Resolves to the FileViewObject overload, which fills filesToLockFromView.
                    return new LockRepositoryFileOperation(itemsToUse, txtTargetStreamId);
                }
            }
            return null;
        }

        /// <summary>
        /// The enabled state depends only on the single SelectedNode, while CreateOperation locks
        /// the whole multi-selection.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                RepositoryItemViewModel item = (ParentControl as FileBrowserListViewPage).SelectedNode;
                if (item != null && item.Input != null)
                {
                    // Browser items qualify only when their input has showLocks set; the item's
                    // own lock state is not checked here.
                    if (item.Input.showLocks)
                    {
                        return true;
                    }
                }
            }
            else if (ParentControl is FileResultListView)
            {
                FileViewObject item = (ParentControl as FileResultListView).SelectedNode;
                // A result row qualifies only while its lockInfo is null.
                if (item != null && item.lockInfo == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs whether the lock succeeded, failed or was cancelled. It rereads the current
        /// selection rather than the operation's list, refreshes each non-null node, and returns
        /// true in every case.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // Re-evaluate the repository item status
            if (ParentControl is FileBrowserListViewPage)
            {
                List<RepositoryItemViewModel> items = (ParentControl as FileBrowserListViewPage).SelectedNodes;
                foreach (RepositoryItemViewModel item in items)
                {
                    if (item != null)
                    {
                        item.RefreshLockStatus();
                    }
                }
            }
            else if (ParentControl is FileResultListView)
            {
                List<FileViewObject> items = (ParentControl as FileResultListView).SelectedNodes;
                foreach (FileViewObject item in items.Where(selectedItem => selectedItem != null))
                {
                    item.RefreshLockStatus();
                }
            }

            return true;
        }

        /// <summary>
        /// Holds the items and stream chosen by CreateOperation and, in Run, turns them into one
        /// lock request.
        /// </summary>
        private class LockRepositoryFileOperation : AbstractOperation
        {
            /// <summary>
            /// Each constructor sets exactly one of the two lists and leaves the other null; Run
            /// picks its branch by which list is non-null.
            /// </summary>
            private readonly List<RepositoryItemViewModel> filesToLock;
            private readonly List<FileViewObject> filesToLockFromView;
            private readonly string targetStreamId;

            /// <summary>
            /// Holds the LockResources result after Run; it stays null when Run takes neither
            /// branch.
            /// </summary>
            public LockResourcesResultDTO resultDTO;

            /// <summary>
            /// A default initializer, takes a list of RepositoryItemViewModels to lock
            /// </summary>
            /// <param name="filesToLock"></param>
            /// <param name="targetStreamId"></param>
            public LockRepositoryFileOperation(List<RepositoryItemViewModel> filesToLock, string targetStreamId)
            {
                this.filesToLock = filesToLock;
                this.targetStreamId = targetStreamId;
            }

            /// <summary>
            /// A default initializer, takes a list of FileViewObjects to lock
            /// </summary>
            /// <param name="filesToLock"></param>
            /// <param name="targetStreamId"></param>
            public LockRepositoryFileOperation(List<FileViewObject> filesToLock, string targetStreamId)
            {
                this.filesToLockFromView = filesToLock;
                this.targetStreamId = targetStreamId;
            }
            /// <summary>
            /// Locks the items in the target stream
            /// </summary>
            /// <param name="monitor"></param>
            /// <returns></returns>
            public override bool Run(IProgressMonitor monitor)
            {
                // The budget is 10 units: 5 go to the LockResources sub monitor and 2 are reported
                // in finally, 7 in total before Done.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Operation_LockingResources, 10);
                try
                {
                    if (filesToLock != null)
                    {
                        int count = filesToLock.Count;
                        // There is one slot per list entry, matched by index; a slot stays null
                        // when its item is null or the stream id is empty, and the array is passed
                        // as is.
                        ParmsLock[] parmsLock = new ParmsLock[count];

                        for (int itemToLockIndex = 0; itemToLockIndex < filesToLock.Count; itemToLockIndex++)
                        {
                            RepositoryItemViewModel itemToLock = filesToLock[itemToLockIndex];
                            if (itemToLock != null)
                            {
                                // The repository URI selects the server, and workspaceItemId below
                                // is the target stream id.
                                ITeamRepository teamRepository = itemToLock.Input.repository;
                                string componentItemId = itemToLock.ComponentId;

                                if (!string.IsNullOrEmpty(targetStreamId))
                                {
                                    // For example, three selected files in one component give
                                    // three entries that share repositoryUrl, workspaceItemId and
                                    // componentItemId and differ only in itemId and item type.
                                    ParmsLock targetLock = new ParmsLock
                                    {
                                        workspace = new ParmsWorkspace
                                        {
                                            repositoryUrl = teamRepository.ConnectionInfo.RepositoryURI,
                                            workspaceItemId = targetStreamId
                                        },
                                        componentItemId = componentItemId,
                                        versionable = new ParmsVersionable
                                        {
                                            itemId = itemToLock.ItemId,
                                            versionableItemType = itemToLock.GetVersionableItemType()
                                        }
                                    };

                                    parmsLock[itemToLockIndex] = targetLock;
                                }
                            }
                        }
                        ParmsLockResources lockResources = new ParmsLockResources { locks = parmsLock };
                        // A single request carries every lock, and the call's own progress gets 5
                        // of the 10 units.
                        resultDTO = FilesystemClient.DefaultInstance.LockResources(lockResources, new SubProgressMonitor(monitor, 5));
                        // Returns false only when the result reports cancellation; exceptions
                        // propagate after the finally block runs.
                        return !resultDTO.Cancelled;
                    }

                    // Same construction for search-result items, whose repository comes straight
                    // from the object.
                    if (filesToLockFromView != null)
                    {
                        int count = filesToLockFromView.Count;
                        ParmsLock[] parmsLock = new ParmsLock[count];
                        for (int itemToLockIndex = 0; itemToLockIndex < filesToLockFromView.Count; itemToLockIndex++)
                        {
                            FileViewObject itemToLock = filesToLockFromView[itemToLockIndex];
                            if (itemToLock != null)
                            {
                                ITeamRepository teamRepository = itemToLock.repository;
                                string componentItemId = itemToLock.ComponentId;

                                if (!string.IsNullOrEmpty(targetStreamId))
                                {
                                    ParmsLock targetLock = new ParmsLock
                                    {
                                        workspace = new ParmsWorkspace
                                        {
                                            repositoryUrl = teamRepository.ConnectionInfo.RepositoryURI,
                                            workspaceItemId = targetStreamId
                                        },
                                        componentItemId = componentItemId,
                                        versionable = new ParmsVersionable
                                        {
                                            itemId = itemToLock.ItemId,
                                            versionableItemType = itemToLock.GetVersionableItemType()
                                        }
                                    };

                                    parmsLock[itemToLockIndex] = targetLock;
                                }
                            }
                        }
                        ParmsLockResources lockResources = new ParmsLockResources { locks = parmsLock };
                        resultDTO = FilesystemClient.DefaultInstance.LockResources(lockResources, new SubProgressMonitor(monitor, 5));
                        return !resultDTO.Cancelled;
                    }
                    // Neither list was set, so nothing is locked and the run counts as success.
                    return true;
                }
                finally
                {
                    // Runs on every exit path, including exceptions, so Done is always called.
                    monitor.Worked(2);
                    monitor.Done();
                }
            }
        }
    }
}
