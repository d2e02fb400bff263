using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Turns a stored read scope, or a permission mode plus raw context, into a
    /// SourceArtifactVisibility whose display name comes from the owning project area, team area or
    /// access group. Lookup failures are traced and swallowed, so the name is left null instead of
    /// the call failing.
    /// </summary>
    public static class ReadScopeUtils
    {
        /// <summary>
        /// Context value that marks a contributor-owned artifact as private rather than scoped to a
        /// project area; it is compared verbatim and never looked up.
        /// </summary>
        private const String Custom_Private = "_p57xQODvEd2JvqtXLuqiiw"; //$NON-NLS-1$

        /// <summary>
        /// Method to compute the read scope and context information for all visibility readScope. This method should be called 
        /// either if ReadScope is retrieved from server and needs to be converted to IDs for figuring out parent info 
        /// (like ProjectArea and AccessGroup).
        /// 
        /// But if ReadScope is left as empty to default to Project scope, then the extra flow of setting the Visibility as
        /// 'Project' visibility shouldn't happen, as this is what we are trying to avoid while optimizing retrieval. Instead
        /// the opposite situation of leaving the visibility to Project if context is not found.
        /// </summary>
        /// <param name="repository">A valid, non-null @link ITeamRepository.</param>
        /// <param name="readScope">ReadScope for the source will be converted to VisibilityData and readContext</param>
        /// <param name="defersToItemId">Raw readContext for the source</param>
        /// <param name="owner">Item the OperationHandle defers to for Visibility</param>
        /// <param name="monitor">If operation is long running - this call may be run in Navigation thread instead of UI thread, 
        /// Please pass in a valid IProgressMonitor. If not, pass in null</param>
        /// <returns>Scope and context to be used for Visibility</returns>
        public static SourceArtifactVisibility ComputeReadScope(ITeamRepository repository, String readScope, String defersToItemId, ScmHandle owner, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Entering ComputeReadScope"); //$NON-NLS-1$

            // The monitor is always given 100 units: 10 on entry, 80 for whichever single remote
            // lookup runs, and 10 on exit.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SearchingProgressMsg, 100);

            try
            {
                String readScopeContext = null;

                IProcessClient processClient = ProcessClient.DefaultInstance;

                monitor.Worked(10);

                // An empty scope gives UNKNOWN_SCOPE with no context and skips every lookup. The
                // finally block still runs, so the monitor is completed.
                if (String.IsNullOrEmpty(readScope))
                {
                    return new SourceArtifactVisibility(VisibilityData.UNKNOWN_SCOPE, null);
                }

                // With a defers-to id, that id names the project area, team area or access group
                // directly. Without one, the name can only come from a process-area owner.
                if (!String.IsNullOrEmpty(defersToItemId))
                {
                    if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
                    {
                        try
                        {
                            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (projectArea != null)
                            {
                                readScopeContext = projectArea.DTO.Name;
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                    }
                    else if (readScope.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        try
                        {
                            TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (teamArea != null)
                            {
                                readScopeContext = teamArea.Name;
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching team area in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                    }
                    else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        try
                        {
                            List<String> accessGroupIds = new List<String>();
                            accessGroupIds.Add(defersToItemId);
                            // Only one id is requested, so the first returned group is the one
                            // asked for; an empty or null result leaves the name null.
                            ScmAccessGroupList accessGroupList = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupIds, null, new SubProgressMonitor(monitor, 80));
                            if (accessGroupList != null && accessGroupList.AccessGroups != null && accessGroupList.AccessGroups.Length > 0)
                            {
                                readScopeContext = accessGroupList.AccessGroups[0].Name;
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching access group in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                    }
                }
                else if(owner != null && readScope.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
                {
                    try
                    {
                        // Any other owner item type leaves the context name null but still returns
                        // the given scope.
                        if (owner.ItemType == ProcessAreaWorkingCopy.PROJECT_AREA)
                        {
                            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, owner.ItemId, new SubProgressMonitor(monitor, 80));
                            if (projectArea != null)
                            {
                                readScopeContext = projectArea.DTO.Name;
                            }
                        }
                        else if (owner.ItemType == ProcessAreaWorkingCopy.TEAM_AREA)
                        {
                            TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, owner.ItemId, new SubProgressMonitor(monitor, 80));
                            if (teamArea != null)
                            {
                                readScopeContext = teamArea.Name;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e); //$NON-NLS-1$
                    }
                }

                // Scope and defers-to id are passed through unchanged; only the display name is
                // derived, and it may be null if the lookup failed or found nothing.
                SourceArtifactVisibility visibility = new SourceArtifactVisibility(readScope, defersToItemId, readScopeContext);

                monitor.Worked(10);
                return visibility;
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Exiting ComputeReadScope"); //$NON-NLS-1$

                monitor.Done();
            }
        }

        /// <summary>
        /// Method to compute the read scope and context information for all visibility readScope. 
        /// 
        /// But if ReadScope is left as PublicRead to default, then the context is not available and is left as null and not set 
        /// to default to Project scope, then the extra flow of setting the Visibility as 'Project' visibility shouldn't happen, 
        /// as this is what we are trying to avoid while optimizing retrieval. 
        /// 
        /// </summary>
        /// <param name="repository">A valid, non-null @link ITeamRepository.</param>
        /// <param name="owner">The owner of the source.</param>
        /// <param name="readPermissionMode">ReadPermissionMode describes how visibility for the source is computed</param>
        /// <param name="context">Raw readContext for the source</param>
        /// <param name="monitor">If operation is long running - this call may be run in Navigation thread instead of UI thread, 
        /// Please pass in a valid IProgressMonitor. If not, pass in null</param>
        /// <returns>Scope and context to be used for Visibility</returns>
        public static SourceArtifactVisibility ComputeReadScope(ITeamRepository repository, IAuditableHandle owner, int readPermissionMode, String context, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Entering ComputeReadScope"); //$NON-NLS-1$

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SearchingProgressMsg, 100);

            String readScopeContext = null;
            String readScopeContextId = null;
            // Starts as UNKNOWN_SCOPE and is only replaced once a lookup succeeds. An unrecognised
            // mode, a null owner, or a failed lookup therefore all yield UNKNOWN_SCOPE.
            String readScope = VisibilityData.UNKNOWN_SCOPE;

            IProcessClient processClient = ProcessClient.DefaultInstance;

            monitor.Worked(10);

            switch (readPermissionMode)
            {
                case (int)ReadPermissionMode.DefinedByPermissionData:
                    // A contributor owner with null context means public read. The private marker
                    // means private, and any other context is treated as a project area id.
                    if (owner is IContributorHandle)
                    {
                        if (context == null)
                        {
                            readScope = VisibilityData.PUBLIC_SCOPE;
                        }
                        else if (Custom_Private.Equals(context))
                        {
                            readScope = VisibilityData.PRIVATE_SCOPE;
                            readScopeContextId = context;
                        }
                        else
                        {
                            try
                            {
                                ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, context, new SubProgressMonitor(monitor, 80));
                                // If the project area is not found, the scope stays UNKNOWN rather
                                // than falling back to public.
                                if (projectArea != null)
                                {
                                    readScope = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
                                    readScopeContextId = context;
                                    readScopeContext = projectArea.DTO.Name;
                                }
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e); //$NON-NLS-1$
                            }
                        }
                    }
                    else if (owner is IProcessAreaHandle)
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(owner.ItemId))
                            {
                                // Team handles are checked first, so every other process-area
                                // handle is treated as a project area.
                                if (owner is ITeamAreaHandle)
                                {
                                    TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, owner.ItemId, new SubProgressMonitor(monitor, 80));
                                    if (teamArea != null)
                                    {
                                        readScopeContext = teamArea.Name;
                                    }
                                }
                                else
                                {
                                    ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, owner.ItemId, new SubProgressMonitor(monitor, 80));
                                    if (projectArea != null)
                                    {
                                        readScopeContext = projectArea.DTO.Name;
                                    }
                                }

                                // Unlike the other branches, the scope is set even when the area
                                // lookup returned null. Only an exception thrown by the lookup
                                // keeps it UNKNOWN.
                                readScope = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                                readScopeContextId = owner.ItemId;
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                    }
                    break;
                case (int)ReadPermissionMode.OwnerIsTeam:
                    {
                        try
                        {
                            if (owner != null && !String.IsNullOrEmpty(owner.ItemId))
                            {
                                TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, owner.ItemId, new SubProgressMonitor(monitor, 80));
                                if (teamArea != null)
                                {
                                    readScope = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                                    readScopeContext = teamArea.Name;
                                    readScopeContextId = owner.ItemId;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching team area in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                        break;
                    }
                case (int)ReadPermissionMode.UseProvidedAccessGroup:
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(context))
                            {
                                List<String> accessGroupIds = new List<String>();
                                accessGroupIds.Add(context);
                                ScmAccessGroupList accessGroupList = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupIds, null, new SubProgressMonitor(monitor, 80));
                                if (accessGroupList != null && accessGroupList.AccessGroups != null && accessGroupList.AccessGroups.Length > 0)
                                {
                                    readScope = VisibilityData.ACCESS_GROUP_SCOPE; ;
                                    readScopeContextId = context;
                                    readScopeContext = accessGroupList.AccessGroups[0].Name;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching access group in ComputeReadScope. " + e); //$NON-NLS-1$
                        }
                        break;
                    }
            }

            // Unlike the overload above, this overload never calls monitor.Done.
            return new SourceArtifactVisibility(readScope, readScopeContextId, readScopeContext);
        }
    }
}
