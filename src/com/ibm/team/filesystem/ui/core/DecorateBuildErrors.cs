using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.core
{
    /// <summary>
    /// Looks for build errors for aggregate (components) and uncapture/capture files
    /// and sets a count flag on their properties.
    /// </summary>
    public class DecorateBuildErrors
    {
        /// <summary>
        /// The control in which errors are reported
        /// </summary>
        private readonly PendingChangesControl control;

        /// <summary>
        /// The list of erroneous files. For every file in this list,
        /// we will need to get its parents and be able to identify the aggregate
        /// (aka component) the file belongs to.
        /// </summary>
        private readonly List<string> erroneousFiles;

        /// <summary>
        /// The root items in the tree view. We will be navigating this list
        /// to look for the files, their parents and the aggregates (aka components).
        /// </summary>
        private readonly PCTreeItem treeItemRoots;

        /// <summary>
        /// At least one aggregate (aka compo) will be marked in error and an aggregate flag
        /// denoting the compo has an error will be added to its properties. 
        /// At least one file (upcoming or captured) will be marked in error and a file flag
        /// denoting the file has an error will be added to its properties. 
        /// This flag will be used to expand the tree in the UI hence letting the user find
        /// errors easily.
        /// </summary>
        private bool errorFound;

        /// <summary>
        /// ARGB hex text in WPF color-string form, fully opaque red.
        /// </summary>
        private const string COLOR_BUILD_ERROR = "#FFFF0000";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="control">The view in which errors are reported</param>
        /// <param name="erroneousFiles">The list of erroneous files</param>
        /// <param name="treeItemRoots">The tree items root</param>
        public DecorateBuildErrors(PendingChangesControl control, List<string> erroneousFiles, PCTreeItem treeItemRoots)
        {
            this.control = control;
            this.erroneousFiles = erroneousFiles;
            this.treeItemRoots = treeItemRoots;
        }

        /// <summary>
        /// Decorate aggregates (aka components) and files.
        /// </summary>
        public void Deorate()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Executing DecorateBuildErrors.Deorate()...");

            // The flag is reset on each run because UpdateNodes only ever sets it to true.
            errorFound = false;
            // A hidden progress viewer runs the scan without any visible progress UI; the result
            // goes to RunCompleted.
            OperationRunner<object, bool> runner = new OperationRunner<object, bool>(new HiddenProgressViewer());
            runner.Run(Run, null, RunCompleted);
        }

        /// <summary>
        /// Clear the indicators for aggregates (aka components) and files.
        /// </summary>
        public void Clear()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Executing DecorateBuildErrors.Clear()...");
            ClearNodes(treeItemRoots);
            // The message is hidden through the control's dispatcher because Clear can be called
            // from Run, off the UI thread.
            control.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(control.HideInformationMessage));
        }

        /// <summary>
        /// Run the decoration of aggregates (aka components) and files.
        /// </summary>
        /// <param name="input">not used</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>true if an error was found, false otherwise.</returns>
        private bool Run(object input, IProgressMonitor monitor)
        {
            ISet<string> componentIds = new HashSet<string>();
            ISet<string> fileIds = new HashSet<string>();
            
            // With no erroneous files, a missing copy file area or no properties returned, earlier
            // markings are cleared and no error is reported.
            if (erroneousFiles == null || erroneousFiles.Count == 0)
            {
                Clear();
                return false;
            }

            string root = SyncCache.Instance.GetCopyFileArea();
            if (string.IsNullOrEmpty(root))
            {
                Clear();
                return false;
            }

            // Get the components and file ids for the erroneous files.
            ResourcePropertiesDTO[] props = FilesystemClient.DefaultInstance.GetResourceProperties(root, erroneousFiles.ToArray(), false, monitor);
            if (props == null)
            {
                Clear();
                return false;
            }
            foreach (ResourcePropertiesDTO prop in props)
            {
                // Every erroneous file adds its item id, and the id of its component too when the
                // file is in a share.
                fileIds.Add(prop.ItemId);
                if (prop.Share != null)
                {
                    componentIds.Add(prop.Share.ComponentItemId);
                }
            }

            // Update the tree item nodes, i.e. attach additional properties to the tree nodes,
            // after clearing the markings of an earlier run
            ClearNodes(treeItemRoots);
            UpdateNodes(treeItemRoots, componentIds, fileIds);

            // Use the properties of the tree node items which have been updated above to set the corresponding
            // UI of the node items.
            DecorateNodes(treeItemRoots);

            return errorFound;
        }

        /// <summary>
        /// Update the list of the tree node items enriching with custom properties about the compos and files in error.
        /// </summary>
        /// <param name="node">the root node in this UI part containing aggregates/compos and files</param>
        /// <param name="componentIds">The set of components ids in error</param>
        /// <param name="fileIds">The set of files ids in error</param>
        private void UpdateNodes(PCTreeItem node, ISet<string> componentIds, ISet<string> fileIds)
        {
            foreach (PCTreeItem child in node)
            {
                // Skip the nodes
                if (child.Type == PCTreeItemType.INCOMING_COMPONENTS_LABEL ||
                    child.Type == PCTreeItemType.BASELINES_HISTORY ||
                    child.Type == PCTreeItemType.BASELINES_UNASSIGNED)
                {
                    continue;
                }

                // A component node is marked when the component of any erroneous file matches it.
                if (child.Type == PCTreeItemType.COMPONENT)
                {
                    ComponentSyncDTO compoDTO = child.Handle as ComponentSyncDTO;
                    if (compoDTO != null)
                    {
                        // Mark the node as having an error, custom property BuildErrorCount set above zero, 
                        // if the currect node is an aggregate and its id found in the component id set
                        if (componentIds.Contains(compoDTO.ComponentItemId))
                        {
                            // BuildErrorCount is added to, not set; Run clears the counts
                            // first, and only a value above zero matters when decorating.
                            child.BuildErrorCount++;
                            errorFound = true;
                        }
                    }
                }
                else if (child.Type == PCTreeItemType.CAPTURED_UNSHARED_CHANGE_SET)
                {
                    LocalChangeSyncDTO localChangeDTO = child.Handle as LocalChangeSyncDTO;

                    // Mark the node as having an error, custom property BuildErrorCount set above zero, 
                    // if the currect node is a captured file and its id found in the file id set
                    if (localChangeDTO != null)
                    {
                        if (fileIds.Contains(localChangeDTO.TargetVersionableItemId))
                        {
                            // The file is marked only if it appears in the outgoing change sets of
                            // the enclosing component.
                            ComponentSyncDTO componentDTO = child.FindHandleOfType<ComponentSyncDTO>();
                            // Mark the parent nodes from the handle (file) up to the grand-parent (aggregate)
                            // if (and only if) the file is found in the outgoing change sets of the component.
                            if (componentDTO != null && this.FoundInOutgoingChangeSets(componentDTO, localChangeDTO.TargetVersionableItemId))
                            {
                                // This walk assumes a COMPONENT ancestor exists; the component
                                // node itself is not counted. Without one, the walk reaches a null
                                // Parent.
                                for (PCTreeItem node2 = child; node2.Type != PCTreeItemType.COMPONENT; node2 = node2.Parent)
                                {
                                    node2.BuildErrorCount++;
                                }
                            }
                        }
                    }
                }
                else if (child.Type == PCTreeItemType.CAPTURED_SHARED_FILE)
                {
                    ChangeSyncDTO changeDTO = child.Handle as ChangeSyncDTO;
                    if (changeDTO != null)
                    {
                        // Mark each of the nodes between the module and the folder or file if the folder of file is found in error
                        // (i.e. the build.error flag is true).
                        if (fileIds.Contains(changeDTO.VersionableItemId))
                        {
                            // This walk also assumes a COMPONENT ancestor, and marks every folder
                            // between the file and its component.
                            for (PCTreeItem node3 = child; node3.Type != PCTreeItemType.COMPONENT; node3 = node3.Parent)
                            {
                                node3.BuildErrorCount++;
                            }
                        }
                    }
                }

                // The recursion happens after the node is marked, but skipped node types keep
                // their whole subtree unvisited.
                UpdateNodes(child, componentIds, fileIds);
            }
        }

        /// <summary>
        /// Decorate the nodes on screen according to the build error flags present in the tree nodes
        /// </summary>
        /// <param name="node">the root node item in this UI part containing aggregates/compos and files</param>
        private void DecorateNodes(PCTreeItem node)
        {
            foreach (PCTreeItem child in node)
            {
                // Skip the nodes
                if (child.Type == PCTreeItemType.INCOMING_COMPONENTS_LABEL ||
                    child.Type == PCTreeItemType.BASELINES_HISTORY ||
                    child.Type == PCTreeItemType.BASELINES_UNASSIGNED)
                {
                    continue;
                }

                // Any count above zero gets the red name; only components also get the error
                // overlay.
                if (child.BuildErrorCount > 0)
                {
                    child.DisplayNameColor = COLOR_BUILD_ERROR;

                    // bug 5035: only decorate components with red x
                    if (child.Type == PCTreeItemType.COMPONENT)
                    {
                        child.Overlay4 = "images\\error_ovr.gif";
                    }
                }

                // Update the children in turn
                DecorateNodes(child);
            }
        }

        /// <summary>
        /// Clear the build error indicators of the nodes below the given node.
        /// </summary>
        /// <param name="node">the root node item whose children are cleared</param>
        private static void ClearNodes(PCTreeItem node)
        {
            foreach (PCTreeItem child in node)
            {
                // Skip the nodes
                if (child.Type == PCTreeItemType.INCOMING_COMPONENTS_LABEL ||
                    child.Type == PCTreeItemType.BASELINES_HISTORY ||
                    child.Type == PCTreeItemType.BASELINES_UNASSIGNED)
                {
                    continue;
                }

                child.BuildErrorCount = 0;
                child.DisplayNameColor = child.DefaultDisplayNameColor;
                if (child.Type == PCTreeItemType.COMPONENT)
                {
                    child.Overlay4 = null;
                }

                ClearNodes(child);
            }
        }

        /// <summary>
        /// The change sets after the basis are checked first, then the change sets of each outgoing
        /// baseline, stopping at the first match.
        /// </summary>
        private bool FoundInOutgoingChangeSets(ComponentSyncDTO compoDTO, string fileItemId)
        {
            bool containsInChangeSets = false;
            if (compoDTO.OutgoingChangeSetsAfterBasis != null)
            {
                containsInChangeSets = FoundInOutgoingChangeSets(compoDTO.OutgoingChangeSetsAfterBasis, fileItemId);
            }

            if (!containsInChangeSets && compoDTO.OutgoingBaselines != null)
            {
                foreach (BaselineSyncDTO baseline in compoDTO.OutgoingBaselines)
                {
                    if (baseline.ChangeSets != null)
                    {
                        containsInChangeSets = FoundInOutgoingChangeSets(baseline.ChangeSets, fileItemId);
                    }
                    if (containsInChangeSets)
                    {
                        break;
                    }

                }
            }
            return containsInChangeSets;
        }

        /// <summary>
        /// Returns true as soon as any change in any folder of any change set has the given
        /// versionable item id; null change lists are skipped.
        /// </summary>
        private static bool FoundInOutgoingChangeSets(ChangeSetSyncDTO[] csDTOs, string fileItemId)
        {
            bool containsInChangeSet = false;
            foreach (ChangeSetSyncDTO csDTO in csDTOs)
            {
                if (csDTO.Changes != null)
                {
                    foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                    {
                        if (cfDTO.Changes != null)
                        {
                            foreach (ChangeSyncDTO changeDTO in cfDTO.Changes)
                            {
                                if (string.Equals(changeDTO.VersionableItemId, fileItemId))
                                {
                                    containsInChangeSet = true;
                                    break;
                                }
                            }
                            if (containsInChangeSet)
                            {
                                break;
                            }
                        }
                    }
                    if (containsInChangeSet)
                    {
                        break;
                    }
                }
            }
            return containsInChangeSet;
        }

        /// <summary>
        /// Handle the Run() return value
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        private void RunCompleted(object input, bool result, bool isCancelled, Exception error)
        {
            // A cancelled run leaves the information message as it was.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // On error the message is left as it was, and any node markings already made stay
                // in place.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while decorating Pending Changes view for build errors.\n" + error);
            }
            else
            {
                if (result)
                {
                    control.ShowBuildErrorInformationMessage();
                }
                else
                {
                    control.HideInformationMessage();
                }
            }
        }
    }
}
