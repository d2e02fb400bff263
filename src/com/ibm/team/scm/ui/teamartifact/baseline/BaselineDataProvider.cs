using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;
using System.Windows;

namespace com.ibm.team.scm.ui.teamartifact.baseline
{
    /// <summary>
    /// This is a singleton class used to retrieve and handle
    /// Baseline Data
    /// </summary>
    public class BaselineDataProvider
    {
        /// <summary>
        /// Returns the Instance of the baseline data provider.
        /// Note: There is just one instance for RTC.
        /// </summary>
        public static BaselineDataProvider DefaultInstance
        {
            // The lock makes creation happen once even when several threads ask at the same time;
            // the public constructor still allows other instances.
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new BaselineDataProvider();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BaselineDataProvider()
        {
            SetupSubscriptions();
        }

        /// <summary>
        /// CleanUp any subscriptions and data
        /// </summary>
        public void CleanUp()
        {
            RemoveSubscriptions();
        }

        /// <summary>
        /// This method sets a subscription for any need change notifications.
        /// </summary>
        private void SetupSubscriptions() { }

        /// <summary>
        /// This method removes the subscriptions.
        /// </summary>
        private void RemoveSubscriptions() { }

        /// <summary>
        /// This method takes list of baselines and convert them into
        /// a list of TreeItems
        /// </summary>
        /// <param name="baselines">list of baseline objects</param>
        /// <param name="repo">connected repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns></returns>
        public List<TreeItem> createBaselineNodes(List<ScmBaseline> baselines, ScmTreeItem queryItem, ITeamRepository repo, SubProgressMonitor monitor)
        {
            // Only item ids are passed on, so nodes are always built from freshly fetched server
            // data, not from the given baseline objects.
            return createBaselineNodes(baselines.Select(p => p.ItemId).ToList(), queryItem, repo, monitor);
        }

        /// <summary>
        /// This method takes list of baselines and convert them into
        /// a list of TreeItems
        /// </summary>
        /// <param name="baselineItemIds">list of baseline item ids</param>
        /// <param name="repo">connected repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns></returns>
        public List<TreeItem> createBaselineNodes(List<string> baselineItemIds, ScmTreeItem queryItem, ITeamRepository repo, SubProgressMonitor monitor)
        {
            List<TreeItem> TreeItems = new List<TreeItem>();
            
            // One server call fetches every requested baseline; ids the server does not return
            // simply produce no node.
            GetBaselinesDTO baselines = FilesystemClient.DefaultInstance.GetBaselines(repo, baselineItemIds, new SubProgressMonitor(monitor, 100));

            BaselineDTO[] baselineDTOsInRepo = baselines.BaselinesInRepository;

            // A null or empty result gives an empty list, never null.
            if (baselineDTOsInRepo != null && baselineDTOsInRepo.Length != 0)
            {
                foreach (BaselineDTO baselineDTO in baselineDTOsInRepo)
                {
                    // The component wrapper takes the repository URI from the live connection, not
                    // from the fetched data.
                    ComponentWrapper compWrapper = new ComponentWrapper(repo.ConnectionInfo.RepositoryURI, baselineDTO.ComponentItemId, baselineDTO.ComponentName, null);
                    BaselineWrapper bWrapper = new BaselineWrapper(compWrapper, baselineDTO.Id, baselineDTO.ItemId, baselineDTO.Name, null, baselineDTO);
                    string nodeLabel = GenerateBaselineDisplayString(bWrapper);
                    ScmTreeItem tanBaselineTreeItem = new ScmFolderOrQueryTreeItem(nodeLabel, ScmTreeItemType.BASELINE, queryItem, bWrapper);
                    // Clearing then adding a placeholder child makes the node show as expandable,
                    // so its children are fetched only when the user opens it.
                    tanBaselineTreeItem.Clear();
                    tanBaselineTreeItem.Add(new UnresolvedChildrenPlaceholderItem(tanBaselineTreeItem));
                    TreeItems.Add(tanBaselineTreeItem);
                }
            }

            return TreeItems;
        }

        /// <summary>
        /// This method updates the Baselines in Tan View
        /// </summary>
        /// <param name="rootNode">root TreeItem</param>
        /// <param name="baselineDTO">updated baselineDTO to be updated in the tree</param>
        public void UpdateBaselinesInTanView(TreeItem rootNode, BaselineDTO baselineDTO, String newName)
        {
            // Get repository handle
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(baselineDTO.RepositoryURL);

            // Run the operation to fetch the nodes from TANView
            OperationRunner<TreeItem, TreeItem> runner = new OperationRunner<TreeItem, TreeItem>(new HiddenProgressViewer());

            runner.Run(delegate(TreeItem obj, IProgressMonitor monitor)
            {
                List<string> baselineItemIds = new List<string>();
                baselineItemIds.Add(baselineDTO.ItemId);
                List<TreeItem> finalNodes = createBaselineNodes(baselineItemIds, null, repo, new SubProgressMonitor(monitor, 100));
                // Takes the first node only; if the baseline no longer exists the list is empty
                // and this throws, which reaches the completion handler as an exception.
                return finalNodes[0];
            }, rootNode, UpdateBaselinesInTanViewCompleted);
        }

        /// <summary>
        /// This method is called when the operation runner finishes.
        /// Fetch the TAN Nodes from TANview which match the baseline item id
        /// and replace them with the updated node.
        /// </summary>
        private void UpdateBaselinesInTanViewCompleted(TreeItem rootNode, TreeItem baselineNode, Boolean isCanceled, Exception exception)
        {
            // A cancelled run leaves the tree untouched.
            if (isCanceled)
            {
                RTCTrace.Msg(TraceLevel.Info, "BaselineDataProvider.UpdateBaselinesInTanViewCompleted operation cancelled.");
                return;
            }

            if (exception != null)
            {
                RTCTrace.Msg(TraceLevel.Error, exception);
                // On failure the error dialog is parented to the node's handle; the tree is not
                // changed.
                ErrorDialog errorDlg =
                    new ErrorDialog(baselineNode.Handle as DependencyObject, SCMUILibraryResources.Error_Title, new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.Severity.ERROR, exception.Message));
                WPFUtil.ShowModalDialog(errorDlg);
            }
            else
            {
                ReplaceNodesUtil(baselineNode, rootNode);
            }
        }

        //Replace Node
        private void ReplaceNodesUtil(TreeItem selectedNode, TreeItem rootNode)
        {
            // Only baseline nodes can be matched by item id, so anything else is ignored.
            if (!(selectedNode.Handle is BaselineWrapper))
            {
                return;
            }

            string baselineItemId = (selectedNode.Handle as BaselineWrapper).BaselineItemId;

            List<ScmTreeItem> staleNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(rootNode as ScmTreeItem, baselineItemId);

            foreach (ScmTreeItem oldNode in staleNodes)
            {
                TreeItem parent = oldNode.Parent;
                // Detach before removing so the old node no longer points at its former parent.
                oldNode.Parent = null;
                parent.Remove(oldNode);

                // Each stale occurrence gets its own copy, because one node instance cannot sit
                // under several parents.
                ScmTreeItem parentNew = (selectedNode as ScmTreeItem).NodeCopy();
                parentNew.Parent = parent;
                // Inserted by sort attribute rather than at the old position, so a renamed
                // baseline moves to its sorted place.
                parent.InsertBySortAttribute(parentNew);
                parentNew.SetTooltip();
            }

        }

        /// <summary>
        /// This method would return the node label to be displayed in the tree
        /// </summary>
        private string GenerateBaselineDisplayString(BaselineWrapper bWrapper)
        {
            // The label shows component name, baseline id and name in the order the resource
            // format string expects.
            return string.Format(SCMUILibraryResources.BaselineItem_Label_Format, bWrapper.ComponentName, bWrapper.BaselineId, bWrapper.Name);
        }

        private static BaselineDataProvider instance = null;
        private static Object lockInstance = new object();
    }
}
