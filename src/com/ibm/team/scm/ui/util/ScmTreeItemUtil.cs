/*
 * Shared helpers for SCM tree items: choose icon URIs by item type, find stream, workspace and
 * repository group nodes, build sort keys, and update components whose baseline has been renamed.
 * Stream lookups first ask ContainerDataProvider for matching nodes and fall back to scanning the
 * nodes enumerated from a root, comparing item ids and repositories through RepositoryComparer.
 * Sort keys put a zero-padded group number in front of the item name, so the tree orders items by
 * category first and then by name. Baseline renames walk every item, update matching component
 * handles and refresh each tree node's name and tooltip.
 */
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using System;
using com.ibm.team.scm.ui.teamartifact.container;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Scm tree item utility -- commom functions for SCM tree items
    /// </summary>
    public class ScmTreeItemUtil
    {
        /// <summary>
        /// Get the Uri for the icon based on the type of the TreeItem
        /// </summary>
        public static Uri GetIconUri(ScmTreeItemType type)
        {
            // Types without a case fall to default and get the folder icon.
            string name = string.Empty;

            switch (type)
            {
                case ScmTreeItemType.COMPONENT:
                    name = "compont_unld_obj.gif";
                    break;
                case ScmTreeItemType.STREAM:
                // Connected and not-connected streams share one icon.
                case ScmTreeItemType.STREAM_NOT_CONNECTED:
                    name = "stream_obj.gif";
                    break;
                case ScmTreeItemType.STREAMS:
                    name = "streams_obj.gif";
                    break;
                case ScmTreeItemType.WORKSPACE:
                    name = "workspace_obj.gif";
                    break;
                case ScmTreeItemType.SNAPSHOT:
                    name = "snapshot_obj.gif";
                    break;
                case ScmTreeItemType.BASELINE:
                    name = "baseline_obj.gif";
                    break;
                case ScmTreeItemType.CHANGESET:
                    name = "change_obj.gif";
                    break;
                case ScmTreeItemType.WORKSPACE_GROUP:
                    name = "jazz-src-repo_obj.gif";
                    break;
                case ScmTreeItemType.COMPONENT_FOLDER:
                    name = "compts_obj.gif";
                    break;
                case ScmTreeItemType.SCM_QUERIES_FOLDER:
                    name = "scm_query_node_obj.gif";
                    break;
                case ScmTreeItemType.SCM_SUSPENDED_CS_FOLDER:
                    name = "suspend_folder.gif";
                    break;
                case ScmTreeItemType.SCM_QUERY_STREAM_ITEM:
                    name = "scm_query_stream_obj.gif";
                    break;
                case ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM:
                    name = "scm_query_snapshot_obj.gif";
                    break;
                case ScmTreeItemType.SCM_BASELINE_QUERY_ITEM:
                    name = "scm_query_baseline_obj.gif";
                    break;
                case ScmTreeItemType.INFO:
                    name = "info.gif";
                    break;
                // DEFAULT is listed with default, so both resolve to the folder icon.
                case ScmTreeItemType.DEFAULT:
                default:
                    name = "folder_obj.gif";
                    break;
            }
            // The file name is turned into a URI by SCMImageCollection.
            Uri blueImageUri = SCMImageCollection.GetImageUri(name);

            return blueImageUri;
        }

        /// <summary>
        /// Get the uri based on the name. These names are refered by
        /// teh viz context menu files.
        /// </summary>
        public static Uri GetIconUri(string iconName)
        {
            // Passes the name through unchanged; no type mapping is applied.
            Uri blueImageUri = SCMImageCollection.GetImageUri(iconName);
            return blueImageUri;
        }

        /// <summary>
        /// Builds a probe STREAM node under the streams node and asks the data provider for nodes
        /// matching it; if none come back, it scans the streams node's parent instead.
        /// </summary>
        public static List<ScmTreeItem> FindStream(TreeItem allStreamsNode, StreamWorkingCopy stream)
        {
            // Created directly as ScmTreeItem, so the cast on the next line always succeeds.
            TreeItem item = new ScmTreeItem(stream.DTO.Name, ScmTreeItemType.STREAM, allStreamsNode, stream);
            List<ScmTreeItem> list = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(item as ScmTreeItem);
            // Any non-empty provider result is returned as is.
            if (list.Count > 0)
            {
                return list;
            }

            // The fallback list always holds exactly one element, and that element is null when
            // the scan finds no match.
            List<ScmTreeItem> childItems = new List<ScmTreeItem> { FindStreamFromRootNode(allStreamsNode.Parent, stream) };
            return childItems;

        }

        public static ScmTreeItem FindStreamFromRootNode(TreeItem rootItem, StreamWorkingCopy stream)
        {
            // The id to match; the repository is compared too.
            string itemId = stream.DTO.ItemId;
            //get the TreeItem by the provided Handle
            IEnumerator<TreeItem> childEnum = rootItem.GetEnumerator();
            childEnum.Reset();
            while (childEnum.MoveNext())
            {
                // Items that are not ScmTreeItem or whose handle is not a stream are skipped.
                ScmTreeItem treeItem = (childEnum.Current as ScmTreeItem);
                if (treeItem != null && treeItem.Handle is StreamWorkingCopy)
                {
                    StreamWorkingCopy foundStream = treeItem.Handle as StreamWorkingCopy;
                    // Both the item id and the repository must match, so a stream with the same id
                    // in another repository is not returned.
                    if (foundStream.DTO.ItemId.Equals(itemId) && new RepositoryComparer().Equals(foundStream.Repository, stream.Repository))
                    {
                        return treeItem;
                    }
                }

            }

            // Null when no enumerated item matches.
            return null;
        }

        /// <summary>
        /// Given a workspace, find it in the My Workspaces
        /// </summary>
        public static List<ScmTreeItem> FindWorkspaceInMyWorkspaces(TreeItem rootItem, WorkspaceWorkingCopy workspace)
        {
            // The workspace's Parent is used as the repository to find its group node; foundWs is
            // null when no group matches.
            ScmTreeItem foundWs = FindWorkspaceGroup(rootItem, workspace.Parent);
            TreeItem item = new ScmTreeItem(workspace.DTO.Name, ScmTreeItemType.WORKSPACE, foundWs, workspace);
            // Fetches the nodes under the group that match the workspace's item id, and returns
            // them directly.
            List<ScmTreeItem> children = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(foundWs, workspace.DTO.ItemId);
            return children;
        }

        /// <summary>
        /// find the workspace group item
        /// </summary>
        public static ScmTreeItem FindWorkspaceGroup(TreeItem rootItem, ITeamRepository repository)
        {
            // Scans the items enumerated from rootItem for one whose handle is a repository.
            IEnumerator<TreeItem> childEnum = rootItem.GetEnumerator();
            childEnum.Reset();
            while (childEnum.MoveNext())
            {
                ScmTreeItem treeItem = (childEnum.Current as ScmTreeItem);
                if (treeItem != null && treeItem.Handle is ITeamRepository)
                {
                    ITeamRepository teamRepo = treeItem.Handle as ITeamRepository;
                    // A match is decided by RepositoryComparer rather than reference equality.
                    if (new RepositoryComparer().Equals(teamRepo, repository))
                    {
                        return treeItem;
                    }
                }

            }

            // Null when no repository group matches.
            return null;
        }

        /// <summary>
        /// Group numbers are zero-padded to three digits so string order follows numeric order. For
        /// example a STREAM named Main gets 070Main and a BASELINE named A gets 100A, so the stream
        /// sorts first whatever the names.
        /// </summary>
        public static void SetSortAttribute(ScmTreeItem scmTreeItem)
        {
            
            switch (scmTreeItem.Type)
            {
                case ScmTreeItemType.COMPONENT_FOLDER:
                    scmTreeItem.GroupOrder = "010";
                    break;
                case ScmTreeItemType.STREAMS:
                    // Only the all-streams dummy node gets a group number; other STREAMS items
                    // keep whatever GroupOrder they already had.
                    if (scmTreeItem.Handle == ScmTreeItem.AllStreamsDummyHandle)
                    {
                        scmTreeItem.GroupOrder = "020";
                    }
                    break;
                case ScmTreeItemType.WORKSPACE_GROUP:
                    // The all-workspaces dummy node shares 020 with the all-streams node, so those
                    // two sort between themselves by name.
                    if (scmTreeItem.Handle == ScmTreeItem.AllWorkspacesDummyHandle)
                    {
                        scmTreeItem.GroupOrder = "020";
                    }
                    break;
                case ScmTreeItemType.SCM_QUERIES_FOLDER:
                    scmTreeItem.GroupOrder = "030";
                    break;
                case ScmTreeItemType.SCM_SUSPENDED_CS_FOLDER:
                    scmTreeItem.GroupOrder = "035";
                    break;
                case ScmTreeItemType.CONTAINER:
                    scmTreeItem.GroupOrder = "040";
                    break;
                case ScmTreeItemType.SCM_QUERY_STREAM_ITEM:
                    scmTreeItem.GroupOrder = "050";
                    break;
                case ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM:
                    scmTreeItem.GroupOrder = "060";
                    break;
                case ScmTreeItemType.SCM_BASELINE_QUERY_ITEM:
                    scmTreeItem.GroupOrder = "065";
                    break;
                case ScmTreeItemType.STREAM:
                case ScmTreeItemType.STREAM_NOT_CONNECTED:
                    scmTreeItem.GroupOrder = "070";
                    break;
                case ScmTreeItemType.WORKSPACE:
                    scmTreeItem.GroupOrder = "080";
                    break;
                case ScmTreeItemType.SNAPSHOT:
                    scmTreeItem.GroupOrder = "090";
                    break;
                case ScmTreeItemType.BASELINE:
                    scmTreeItem.GroupOrder = "100";
                    break;
                case ScmTreeItemType.CHANGESET:
                    scmTreeItem.GroupOrder = "110";
                    break;
                case ScmTreeItemType.INFO:
                    scmTreeItem.GroupOrder = "120";
                    break;

            }
            // When no group number applies, the sort key is the plain name, e.g. a CONTAINER named
            // X gets 040X, but an unlisted type named X gets just X.
            if (!String.IsNullOrWhiteSpace(scmTreeItem.GroupOrder))
            {
                scmTreeItem.SortAttribute = scmTreeItem.GroupOrder + scmTreeItem.Name;
            }
            else
            {
                scmTreeItem.SortAttribute = scmTreeItem.Name;
            }
        }

        /// <summary>
        /// Matches all the child Compoent Items with a parent, which contain
        /// the same baseline id, and updates the tool tip.
        /// </summary>
        public static void UpdateComponentsWithBaseline(System.Collections.Generic.IEnumerator<TreeItem> allItems,
                                                        BaselineDTO baselineDTO, string newName)
        {
            // The enumerator is reset first, so one that was used before is walked again from the
            // start.
            allItems.Reset();
            while (allItems.MoveNext())
            {
                object item = allItems.Current;
                ScmTreeItem scmItem = item as ScmTreeItem;
                if (scmItem != null)
                {
                    // For every item, collects the child components whose id matches the
                    // baseline's component.
                    List<ScmTreeItem> childComponents = scmItem.FindAllChildComponentsMatchingId(baselineDTO.ComponentItemId);
                    foreach (ScmTreeItem childComponent in childComponents)
                    {
                        // Children of an item whose handle is a ComponentFolderWorkingCopy are
                        // skipped and not renamed.
                        if (childComponent != null && !(scmItem.Handle is ComponentFolderWorkingCopy))
                        {
                            //Check if this current item is the same component as last baseline item
                            ComponentWorkingCopy component = childComponent.Handle as ComponentWorkingCopy;
                            // Only components whose current baseline is the renamed one are
                            // updated.
                            if (component.BaselineId == baselineDTO.Id)
                            {
                                //current baseline matches the component just accepted so rename it
                                component.BaselineName = newName;
                                // refresh tooltip
                                component.SetName(component.Name);
                                // The tree node takes the component's display name after SetName
                                // and then rebuilds its tooltip.
                                childComponent.Name = component.DisplayName;
                                childComponent.SetTooltip();
                            }
                        }
                    }
                }


            }
        }
    }
}
