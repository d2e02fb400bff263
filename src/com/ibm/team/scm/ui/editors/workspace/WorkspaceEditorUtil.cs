/*
 * Helpers for a workspace or stream editor that find, remove and rename entries in worker-thread
 * observable collections of component and flow target list items. Components are matched by their
 * id, or by name when they have no id yet. Workspaces are fetched from the repository through
 * ScmClient. GetStreamWorkingCopy relies on GetWorkspace and GetOwnerType to pair a workspace with
 * the project area that owns it. The owner kind is decided by matching the owner handle's type
 * name against the three string constants.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml.Serialization;

using com.ibm.team.foundation.ui;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.transport;

using com.ibm.team.scm.ui.itemssources;

using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;


using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;

namespace com.ibm.team.scm.ui.editors.workspace
{
    internal class WorkspaceEditorUtil
    {
        /// <summary>
        /// Exact item type names compared against IItemHandle.TypeName in GetOwnerType.
        /// </summary>
        internal const String TEAM_AREA = "com.ibm.team.process.TeamArea";
        internal const String PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        internal const String CONTRIBUTOR = "com.ibm.team.repository.Contributor";

        /// <summary>
        /// Removes at most the first item whose non-null ComponentId equals compId, and does
        /// nothing when none matches. The item is removed only after the loop ends, so the
        /// collection is not changed while it is being enumerated.
        /// </summary>
        internal static void RemoveComponentById(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, String compId)
        {
            ListBox_ComponentDetailItem itemToRemove = null;
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId != null && item.ComponentId.Equals(compId))
                {
                    itemToRemove = item;
                    break;
                }
            }
            if (itemToRemove != null)
            {
                childList.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Linear search that returns the first flow target whose handle ItemId equals flowId, or
        /// null when none matches.
        /// </summary>
        internal static ListBox_FlowTargetDetailItem FindFlowTargetById(WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> childList, String flowId)
        {
            foreach (ListBox_FlowTargetDetailItem item in childList)
            {
                if (item.Handle.ItemId != null && item.Handle.ItemId.Equals(flowId))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates the lookup to FindFlowTargetById, so a missing id leaves the list unchanged.
        /// </summary>
        internal static void RemoveFlowTargetById(WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> childList, String flowId)
        {
            ListBox_FlowTargetDetailItem itemToRemove = FindFlowTargetById(childList, flowId);

            if (itemToRemove != null)
            {
                childList.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Matches only items that have no ComponentId yet, comparing them by Name. Because of the
        /// break, at most one item is queued even though a list is used. Removal waits until
        /// enumeration has finished.
        /// </summary>
        internal static void RemoveComponentByName(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, String name)
        {
            List<ListBox_ComponentDetailItem> Remove = new List<ListBox_ComponentDetailItem>();
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId == null && item.Name.Equals(name))
                {
                    Remove.Add(item);
                    break;
                }
            }
            foreach (ListBox_ComponentDetailItem itemToRemove in Remove)
            {
                childList.Remove(itemToRemove);
            }
        }


        /// <summary>
        /// Resolves the repository from the wrapper's RepositoryURL through the team platform
        /// client, then delegates to the overload. A null wrapper is traced and yields null.
        /// </summary>
        public static Workspace GetWorkspace(WorkspaceWrapper wrapper, IProgressMonitor monitor)
        {
            
            if (wrapper == null) {
				RTCTrace.Msg (TraceLevel.Verbose, "WorkspaceEditorUtil.GetWorkspace wrapper is " + wrapper);
				return null;
			}

            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);

            return GetWorkspace(wrapper, repo, monitor);
        }

		/// <summary>
		/// Returns null when either argument is null or when the server returns no DTO. Otherwise
		/// it returns the Workspace carried by the DTO fetched for wrapper.ItemId.
		/// </summary>
		public static Workspace GetWorkspace(WorkspaceWrapper wrapper, ITeamRepository repository, IProgressMonitor monitor)
		{
			Workspace owoRes = null;
			if (wrapper == null || repository == null) {
				RTCTrace.Msg (TraceLevel.Verbose, "WorkspaceEditorUtil.GetWorkspace wrapper is " + wrapper + " and repository is " + repository);
				return owoRes;
			}

			ScmClient scmClient = com.ibm.team.scm.client.ScmClient.DefaultInstance;

			WorkspaceDTO wdto = scmClient.GetWorkspace(repository, wrapper.ItemId, monitor);
			if (wdto != null)
				owoRes = wdto.Workspace;

			return owoRes;
		}

        /// <summary>
        /// The wrapper must be non-null, because RepositoryURL is read before anything else. A
        /// Workspace already cached on the wrapper is reused, and only otherwise is one fetched
        /// from the server.
        /// </summary>
        public static StreamWorkingCopy GetStreamWorkingCopy(WorkspaceWrapper wrapper, IProgressMonitor monitor)
        {
            StreamWorkingCopy res = null;
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);

            Workspace newWorkspace = null;
			if (wrapper.Workspace != null) {
                newWorkspace = wrapper.Workspace;
			} else {
	            newWorkspace = GetWorkspace(wrapper, repo, monitor);
			}

            ProjectAreaWorkingCopy projectArea = null;

            // newWorkspace can be null here if the server lookup returned nothing, and null is
            // then returned.
            if (newWorkspace == null)
            {
                return res;
            }
            // Only workspaces owned by a project area or a team area yield a working copy. For a
            // team area owner, the working copy uses the project area that contains it.
            // Contributor and unknown owners are traced and return null.
            OwnerType ot = GetOwnerType(newWorkspace.Owner);
            if (ot.Equals(OwnerType.PROJECT_AREA))
            {
                projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repo, newWorkspace.Owner.ItemId, monitor);
            }
            else if (ot.Equals(OwnerType.TEAM_AREA))
            {
				projectArea = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea (repo, newWorkspace.Owner.ItemId, monitor);
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditorUtil.GetStreamWorkingCopy owner of a stream is " + ot);
                return res;
            }

            res = new StreamWorkingCopy(projectArea, newWorkspace);

            return res;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. For example, a TypeName of
        /// "com.ibm.team.process.TeamArea" gives TEAM_AREA, and any string not among the three
        /// constants gives UNKNOWN.
        /// </summary>
        public static OwnerType GetOwnerType(IItemHandle dto)
        {
            if (dto.TypeName.Equals(TEAM_AREA))
            {
                return OwnerType.TEAM_AREA;
            }
            else if (dto.TypeName.Equals(PROJECT_AREA))
            {
                return OwnerType.PROJECT_AREA;
            }
            else if (dto.TypeName.Equals(CONTRIBUTOR))
            {
                return OwnerType.CONTRIBUTOR;
            }

            return OwnerType.UNKNOWN;
        }

        /// <summary>
        /// Calls Rename on the first item whose non-null ComponentId equals componentId, and does
        /// nothing if no item matches.
        /// </summary>
        internal static void RenameComponent(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, String componentId, String newName)
        {
            ListBox_ComponentDetailItem itemToRename = null;
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId != null && item.ComponentId.Equals(componentId))
                {
                    itemToRename = item;
                    break;
                }
            }
            if (itemToRename != null)
            {
                itemToRename.Rename(newName);
            }
        }

    }
}
