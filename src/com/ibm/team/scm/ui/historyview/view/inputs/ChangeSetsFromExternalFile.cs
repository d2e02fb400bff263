/*
 * Builds a history input for a file given by a local operating-system path inside a copy file
 * area. GetType classifies the path as link, folder or file before the base constructor runs, so
 * the base can store that kind. ComputeWrapper asks the filesystem client for the resource's share
 * properties and finds the sharing workspace and component among the workspaces loaded in the sync
 * cache. It then resolves the repository URL and assembles a FileItemWrapper from these. Two such
 * inputs are equal only when both path strings match.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    /// <summary>
    /// Passes a null wrapper to the base class; the wrapper for the path is built afterwards by
    /// ComputeWrapper.
    /// </summary>
    public class ChangeSetsFromExternalFile : ChangeSetsFromFile
    {
        private readonly string copyFileArea;
        private readonly string osFileName;
        /// <summary>
        /// The symlink test comes first, so a symbolic link that points to a directory is reported
        /// as LINK, not FOLDER; anything that is neither a link nor a directory becomes FILE.
        /// </summary>
        public static int GetType(string osFileName)
        {
            if (SymbolicLinkUtil.IsPathSymlink(osFileName))
            {
                return ChangeSetsFromFile.LINK;
            }
            if (ResilientPath.IsDirectory(ResilientPath.GetResilientPath(osFileName)))
            {

                return ChangeSetsFromFile.FOLDER;
            }
            
            return ChangeSetsFromFile.FILE;
        }

        /// <summary>
        /// GetType runs inside the base-constructor call, before the argument check below, so the
        /// path is probed even when that check then throws.
        /// </summary>
        public ChangeSetsFromExternalFile(string copyFileArea, string osFileName) : base(null, GetType(osFileName))
        {
            // Empty strings are rejected as well as null.
            if (string.IsNullOrEmpty(copyFileArea) || string.IsNullOrEmpty(osFileName))
            {
                throw new ArgumentException("copyFileArea and osFileName must not be null");
            }
            this.copyFileArea = copyFileArea;
            this.osFileName = osFileName;
        }

        protected override Wrapper ComputeWrapper(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetsFromExternalFile_operation_description, /*total work*/3);
            try
            {
                ResourcePropertiesDTO resourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(copyFileArea, osFileName, new SubProgressMonitor(monitor, 1));

                // A resource with no share or no item id is not under source control, so it has no
                // history; this is reported as a CoreException.
                if (resourceProperties.Share == null || resourceProperties.ItemId == null)
                {
                    /*
                     * Resource is not shared
                     */
                    throw new CoreException(new Status(Severity.ERROR, ScmUIHistoryViewResources.ChangeSetsFromExternalFile_error_resource_not_shared), null);
                }

                Value workspaceValue = null;
                Value componentValue = null;

                // Only workspaces already loaded in the sync cache are searched. If none matches
                // the share's context id, both values stay null and the wrappers below are built
                // without describing DTOs.
                List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();

                foreach (WorkspaceWrapper ww in workspaces)
                {
                    if (ww.ItemId == resourceProperties.Share.ContextItemId)
                    {
                        // The matching workspace's own DTO is kept in componentValue, and its
                        // matching component entry in workspaceValue. The constructor call below
                        // passes them to WorkspaceWrapper and ComponentWrapper respectively.
                        componentValue = ww.DescribingDTO;

                        foreach (var c in ((WorkspaceSyncDTO)ww.DescribingDTO).Components)
                        {
                            if (c.ComponentItemId == resourceProperties.Share.ComponentItemId)
                            {
                                workspaceValue = c;
                                break;
                            }
                        }
                        break;
                    }
                }

                // A null URL means the client does not know the share's repository; the exception
                // lists the team repositories it does know.
                string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resourceProperties.Share.RepositoryId);
                if (repositoryUrl == null)
                {
                    throw new UnknownRepositoryException(resourceProperties.Share.RepositoryId, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                // The displayed name is the last segment of the resource's full path, and the
                // wrapper carries the state id returned with the resource properties.
                return new FileItemWrapper(new ComponentWrapper(new WorkspaceWrapper(repositoryUrl, resourceProperties.Share.ContextItemId, resourceProperties.Share.ContextName, null, componentValue, false), resourceProperties.Share.ComponentItemId, resourceProperties.Share.ComponentName, workspaceValue), resourceProperties.ItemId, PathUtil.GetFileNameFromPath(resourceProperties.FullPath), resourceProperties.StateId, null);
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Both paths use ordinal, case-sensitive string equality, so the same file spelled with
        /// different letter case counts as a different input.
        /// </summary>
        public override bool IsEqual(IHistoryInput input) {
            if (input == null) { return false; }
            if (input is ChangeSetsFromExternalFile)
            {
                ChangeSetsFromExternalFile cff = input as ChangeSetsFromExternalFile;
                return this.copyFileArea.Equals(cff.copyFileArea) && this.osFileName.Equals(cff.osFileName);
            }
            return false;
        }
    }
}
