/*
 * Caches which versionables in a repository are locked, keyed first by component id and then by
 * versionable id, and keeps a map from contributor ids to display names. Before any lock query it
 * works out which stream the locks apply to, and it does this only once until the cache is reset.
 * That stream is the parent itself when the parent is a stream, or the parent workspace's current
 * outgoing flow target when that target is a stream. RefreshLockStatusForVersionable updates a
 * single entry, and CacheLocksForComponent rebuilds a whole component and batch-fetches any
 * contributor names it does not know yet. IsResourceLocked and GetContributorName only read the
 * cache, and ClearCache resets everything so that the next query resolves the target again.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository;
using com.ibm.team.repository.service;
using com.ibm.team.scm;
using com.ibm.team.scm.client;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui.itemssources
{
    public class LockedRepositoryItemsCache
    {
        /// <summary>
        /// Used for both the parent and its flow target. Unknown means the details have not been
        /// fetched yet, or the parent lookup returned null. None is only given to a target: the
        /// parent workspace has no flow entries, no current outgoing flow, or a target whose
        /// details could not be fetched.
        /// </summary>
        private enum ParentItemType
        {
            Stream, Workspace, Unknown, None
        }
        private readonly ITeamRepository repository;
        /// <summary>
        /// Id of the selected workspace or stream; whether it is a stream is only known after
        /// ExtractTargetDetails has run.
        /// </summary>
        private readonly string parentWorkspaceItemId;

        private ParentItemType parentItemType = ParentItemType.Unknown;
        private ParentItemType targetItemType = ParentItemType.Unknown;
        /// <summary>
        /// Item id of the parent workspace's current outgoing flow target; stays null when the
        /// parent is a stream or no flow entry is marked as the current outgoing flow.
        /// </summary>
        private string targetWorkspaceItemId = null;
        /// <summary>
        /// Set before extraction begins, so an extraction that throws is not retried until
        /// ClearCache resets it.
        /// </summary>
        private bool targetDetailsExtracted = false;
        /// <summary>
        /// Name of the stream that locks are resolved against; stays empty when the parent is a
        /// workspace whose target is not a stream or is missing.
        /// </summary>
        private string streamName = string.Empty;
        /// <summary>
        /// Guards only the check-and-extract step in FindTargetStreamId; every other member reads
        /// and writes the fields and dictionaries without taking it.
        /// </summary>
        private readonly object lockInstance = new object();
        /// <summary>
        /// Component id to (versionable id to lock info). A component with no entry here has not
        /// been cached or has been cleared; a versionable missing from a component's map reads as
        /// unlocked.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, LockedResourcesCache.LockedResourcesInfo>> compIdToLockedResourceCache = new Dictionary<string, Dictionary<string, LockedResourcesCache.LockedResourcesInfo>>();
        /// <summary>
        /// Contributor id to display name. It is filled with the logged-in user on each lock query
        /// and with batch-fetched names in CacheLocksForComponent, and it is only emptied by
        /// Initialize.
        /// </summary>
        private readonly Dictionary<string, string> contributorIdToNameDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Only stores the inputs and resets state; no repository call happens here, because the
        /// target is resolved lazily on the first lock query.
        /// </summary>
        public LockedRepositoryItemsCache(ITeamRepository repository, string parentWorkspaceItemId)
        {
            this.parentWorkspaceItemId = parentWorkspaceItemId;
            this.repository = repository;
            Initialize();
        }

        /// <summary>
        /// Returns every field to its unresolved state, which makes the next FindTargetStreamId
        /// fetch the parent and target details again.
        /// </summary>
        private void Initialize()
        {
            parentItemType = ParentItemType.Unknown;
            targetItemType = ParentItemType.Unknown;
            targetWorkspaceItemId = null;
            targetDetailsExtracted = false;
            streamName = string.Empty;
            compIdToLockedResourceCache.Clear();
            contributorIdToNameDictionary.Clear();
        }

        /// <summary>
        /// Re-queries the lock of a single versionable against the target stream and updates only
        /// that versionable's entry. Of 10 progress units, 5 go to the target lookup and 3 to the
        /// lock query. If no target stream is found, the cache is left unchanged.
        /// </summary>
        public void RefreshLockStatusForVersionable(string componentId, string versionableId, string versionableItemType, string versionableItemTypeNamespace, IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {
                string targetStreamId = FindTargetStreamId(new SubProgressMonitor(monitor, 5));
                if (targetStreamId != null)
                {
                    var scmWrkspaceLocks = ScmClient.DefaultInstance.FindLockForVersionable(repository,
                        targetStreamId,
                        componentId,
                        versionableId,
                        versionableItemType,
                        versionableItemTypeNamespace,
                        new SubProgressMonitor(monitor, 3));
                    // Stays null when the versionable holds no lock in the target stream, which
                    // makes the step below remove any cached entry for it.
                    LockedResourcesCache.LockedResourcesInfo resourcesInfo = null;
                    if (scmWrkspaceLocks != null && scmWrkspaceLocks.WorkspaceLocksList != null)
                    {
                        foreach (var workspaceLocks in scmWrkspaceLocks.WorkspaceLocksList)
                        {
                            // A workspace entry with no Workspace set is accepted, as is the one
                            // matching the target stream; the component filter below follows the
                            // same rule.
                            if (workspaceLocks.Workspace == null || workspaceLocks.Workspace.ItemId.Equals(targetStreamId))
                            {
                                if (workspaceLocks.ComponentLocks != null && workspaceLocks.ComponentLocks.Count > 0)
                                {

                                    foreach (var compLocks in workspaceLocks.ComponentLocks)
                                    {
                                        if (compLocks.Component == null || compLocks.Component.ItemId.Equals(componentId))
                                        {
                                            var contributorLocksList = compLocks.ContributorLocks;
                                            if (contributorLocksList != null && contributorLocksList.Count > 0)
                                            {
                                                foreach (ScmContributorLocks contributorLocks in contributorLocksList)
                                                {
                                                    var lockedBy = contributorLocks.Contributor;
                                                    var versionablesInformation = contributorLocks.Versionables;
                                                    if (versionablesInformation != null && versionablesInformation.Count > 0)
                                                    {
                                                        foreach (IVersionableHandle versionableHandle in versionablesInformation)
                                                        {
                                                            if (versionableHandle.ItemId.Equals(versionableId))
                                                            {

                                                                // The logged-in user is looked up on each match so
                                                                // that IsUserLock can be computed and their name is
                                                                // resolvable. Other contributors get a null name
                                                                // unless an earlier component scan already cached
                                                                // theirs.
                                                                var currDynConfiguration = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                                                                if (currDynConfiguration != null && !contributorIdToNameDictionary.ContainsKey(currDynConfiguration.ItemId))
                                                                {
                                                                    contributorIdToNameDictionary.Add(currDynConfiguration.ItemId, currDynConfiguration.Name);
                                                                }
                                                                resourcesInfo = new LockedResourcesCache.LockedResourcesInfo
                                                                {
                                                                    ComponentId = componentId,
                                                                    ContributorId = lockedBy.ItemId,
                                                                    ContributorName = GetContributorName(lockedBy.ItemId),
                                                                    FileId = versionableHandle.ItemId,
                                                                    IsUserLock = IsLockHeldByCurrentUser(currDynConfiguration, lockedBy),
                                                                    StreamId = targetStreamId,
                                                                    StreamName = streamName
                                                                };
                                                                // This break leaves only the versionables loop; the
                                                                // outer loops keep scanning, so a later match for
                                                                // the same versionable replaces resourcesInfo.
                                                                break;
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // FileId equals versionableId here because only a matching handle creates
                    // resourcesInfo; removing before adding keeps Add from throwing on an existing
                    // key.
                    if (resourcesInfo != null)
                    {
                        if (compIdToLockedResourceCache.ContainsKey(componentId))
                        {
                            var lockInfoCache = compIdToLockedResourceCache[componentId];
                            if (lockInfoCache != null)
                            {
                                lockInfoCache.Remove(versionableId);
                                lockInfoCache.Add(resourcesInfo.FileId, resourcesInfo);
                            }
                        }
                        else
                        {
                            // A component first seen here gets a map holding only this
                            // versionable, so IsResourceLocked reports its other versionables as
                            // unlocked until CacheLocksForComponent runs.
                            var lockInfoCache = new Dictionary<string, LockedResourcesCache.LockedResourcesInfo>(1);
                            lockInfoCache.Add(resourcesInfo.FileId, resourcesInfo);
                            compIdToLockedResourceCache.Add(componentId, lockInfoCache);
                        }
                    }
                    else if (compIdToLockedResourceCache.ContainsKey(componentId))
                    {
                        // No lock was found, so the stale entry is dropped if the component is
                        // cached; an uncached component stays uncached.
                        var lockInfoCache = compIdToLockedResourceCache[componentId];
                        if (lockInfoCache != null)
                        {
                            lockInfoCache.Remove(versionableId);
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Rebuilds the lock cache for one component from FindLocksInComponent. The old entry is
        /// removed before the target is resolved. If no target stream is found or the query returns
        /// no list, the component is left without an entry and all its versionables read as
        /// unlocked.
        /// </summary>
        public void CacheLocksForComponent(string componentId, IProgressMonitor monitor)
        {
            // make sure that existing cache is removed for component if any, before fetching new cache
            if (compIdToLockedResourceCache.ContainsKey(componentId))
            {
                compIdToLockedResourceCache.Remove(componentId);
            }
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {
                string targetStreamId = FindTargetStreamId(new SubProgressMonitor(monitor, 5));
                if (targetStreamId != null)
                {
                    var scmWrkspaceLocks = ScmClient.DefaultInstance.FindLocksInComponent(repository, targetStreamId, componentId, new SubProgressMonitor(monitor, 3));
                    if (scmWrkspaceLocks != null && scmWrkspaceLocks.WorkspaceLocksList != null)
                    {
                        var currWorkspaceLocksList = scmWrkspaceLocks.WorkspaceLocksList;
                        var lockedResourcesInfoBuffer = new Dictionary<string, LockedResourcesCache.LockedResourcesInfo>();
                        // The map is registered before it is filled, so if a later step throws,
                        // the cache keeps whatever entries were added up to that point.
                        compIdToLockedResourceCache.Add(componentId, lockedResourcesInfoBuffer);

                        // here we know that only one workspace should be returned
                        var currDynConfiguration = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                        // Caching the current user's name first means their own locks get a name
                        // without being fetched.
                        if (currDynConfiguration != null && !contributorIdToNameDictionary.ContainsKey(currDynConfiguration.ItemId))
                        {
                            contributorIdToNameDictionary.Add(currDynConfiguration.ItemId, currDynConfiguration.Name);
                        }
                        var userDetailsToFetch = new List<string>();
                        foreach (var workspaceLocks in currWorkspaceLocksList)
                        {
                            // Unlike RefreshLockStatusForVersionable, no workspace or component
                            // filter is applied; every lock returned is stored under componentId.
                            if (workspaceLocks.ComponentLocks != null && workspaceLocks.ComponentLocks.Count > 0)
                            {

                                foreach (var compLocks in workspaceLocks.ComponentLocks)
                                {
                                    var contributorLocksList = compLocks.ContributorLocks;
                                    if (contributorLocksList != null && contributorLocksList.Count > 0)
                                    {
                                        foreach (var contributorLocks in contributorLocksList)
                                        {
                                            var lockedBy = contributorLocks.Contributor;
                                            var versionablesInformation = contributorLocks.Versionables;
                                            if (versionablesInformation != null && versionablesInformation.Count > 0)
                                            {
                                                foreach (var versionableHandle in versionablesInformation)
                                                {
                                                    var lockInfo = new LockedResourcesCache.LockedResourcesInfo
                                                    {
                                                        ComponentId = componentId,
                                                        ContributorId = lockedBy.ItemId,
                                                        ContributorName = GetContributorName(lockedBy.ItemId),
                                                        FileId = versionableHandle.ItemId,
                                                        IsUserLock = IsLockHeldByCurrentUser(currDynConfiguration, lockedBy),
                                                        StreamId = targetStreamId,
                                                        StreamName = streamName
                                                    };
                                                    // Dictionary.Add throws ArgumentException if the
                                                    // same versionable id appears twice in the results.
                                                    lockedResourcesInfoBuffer.Add(versionableHandle.ItemId, lockInfo);
                                                }
                                            }
                                            // Each contributor with an unknown name is queued
                                            // once, even one holding no versionables, for the
                                            // single batch lookup below.
                                            if (!contributorIdToNameDictionary.ContainsKey(lockedBy.ItemId) && !userDetailsToFetch.Contains(lockedBy.ItemId))
                                            {
                                                userDetailsToFetch.Add(lockedBy.ItemId);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Example: locks held by A (the current user) and B (not cached) give
                        // userDetailsToFetch = [B]. B's entries were built with a null name and
                        // get B's name after the fetch, while A's entries already had one.
                        if (userDetailsToFetch.Count > 0)
                        {
                            // Batch fetch the users to get the name to cache
                            var currUserDetails = ScmClient.DefaultInstance.GetUserDetails(repository, userDetailsToFetch, new SubProgressMonitor(monitor, 2));
                            if (currUserDetails != null && currUserDetails.Contributors != null && currUserDetails.Contributors.Length > 0)
                            {
                                foreach (var currDynamicConfiguration in currUserDetails.Contributors)
                                {
                                    if (!contributorIdToNameDictionary.ContainsKey(currDynamicConfiguration.ItemId))
                                    {
                                        contributorIdToNameDictionary.Add(currDynamicConfiguration.ItemId, currDynamicConfiguration.Name);
                                    }
                                }
                            }
                            // Only entries whose name is still null are patched; a contributor the
                            // fetch did not return keeps a null name.
                            foreach (var bufferedLockInfo in lockedResourcesInfoBuffer.Values)
                            {
                                if (bufferedLockInfo.ContributorName == null)
                                {
                                    bufferedLockInfo.ContributorName = GetContributorName(bufferedLockInfo.ContributorId);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        public void ClearCache()
        {
            Initialize();
        }

        /// <summary>
        /// True when locking must go through a workspace rather than a stream: the parent is not a
        /// stream and its target is a workspace or absent. Before extraction both types are
        /// Unknown, so it returns false; a workspace flowing to a stream also gives false.
        /// </summary>
        public bool IsLockUnlockOperationNotOnStream()
        {
            return (parentItemType != ParentItemType.Stream) && (targetItemType == ParentItemType.Workspace || targetItemType == ParentItemType.None);
        }

        private bool IsLockHeldByCurrentUser(Contributor currentUser, IContributorHandle lockedByContributor)
        {
            // False when either side is null, so an unknown current user never marks a lock as
            // theirs.
            return (currentUser != null && lockedByContributor != null && currentUser.ItemId.Equals(lockedByContributor.ItemId));
        }

        /// <summary>
        /// Reads only the cache and makes no repository call. It returns false with lockInfo null
        /// for empty ids and for versionables not in the cache, which is also how an unlocked
        /// versionable looks.
        /// </summary>
        public bool IsResourceLocked(string componentId, string versionableId, out LockedResourcesCache.LockedResourcesInfo lockInfo)
        {
            lockInfo = null;
            if (string.IsNullOrEmpty(versionableId) || string.IsNullOrEmpty(componentId))
            {
                return false;
            }
            if (compIdToLockedResourceCache.ContainsKey(componentId))
            {
                var currLockedResourceInfos = compIdToLockedResourceCache[componentId];
                if (currLockedResourceInfos != null && currLockedResourceInfos.ContainsKey(versionableId))
                {
                    lockInfo = currLockedResourceInfos[versionableId];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for any id not yet known; CacheLocksForComponent later fills lock entries
        /// that received null here.
        /// </summary>
        public string GetContributorName(string contributorId)
        {
            if (contributorIdToNameDictionary.ContainsKey(contributorId))
            {
                return contributorIdToNameDictionary[contributorId];
            }
            return null;
        }

        /// <summary>
        /// Returns the parent id when the parent is a stream, or the flow target id when a
        /// workspace flows to a stream. Otherwise it returns null, including when the parent lookup
        /// failed to return details. Details are fetched only on the first call after a reset,
        /// using 7 of its 10 progress units.
        /// </summary>
        public string FindTargetStreamId(IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {
                // fetch this only once during the complete operation run, continuous refreshes should return us this value
                // targetDetailsExtracted needs to be reset when we are done with the operation or we want to force the 
                // retrieval during this operation
                lock (lockInstance)
                {
                    if (!targetDetailsExtracted)
                    {

                        // A concurrent caller blocks on the lock until extraction finishes, then
                        // skips it and reads the fields it filled.
                        targetDetailsExtracted = true;
                        ExtractTargetDetails(new SubProgressMonitor(monitor, 7));
                    }
                }
                // Now use the values we extracted or hard code a stream which will be returned in case parent itself is a stream
                switch (parentItemType)
                {
                    case ParentItemType.Stream: return parentWorkspaceItemId;
                    // A workspace whose target is another workspace, or that has no target, falls
                    // through to null, so callers make no lock query.
                    case ParentItemType.Workspace:
                        // Workspace targeted a workspace - all operations performed should be unlock/lock based
                        if (targetWorkspaceItemId != null && targetItemType == ParentItemType.Stream)
                        {
                            return targetWorkspaceItemId;
                        }
                        break;
                }
                return null;
            }
            finally
            {
                // The last 3 units are reported on every path, including when extraction was
                // skipped or threw.
                monitor.Worked(3);
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs FindTargetStreamId under a blocking progress dialog and returns the value the
        /// completion callback stored. That value is the target id, or null if the run was
        /// cancelled, failed or found no stream.
        /// </summary>
        public string FindTargetStreamInBackground(DependencyObject parentControl)
        {
            string targetStreamId = null;
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(parentControl, SCMUILibraryResources.FETCHING);
            OperationRunner<Object, string> operationRunnerGetTargetStream = new OperationRunner<object, string>(monitorDialog);
            operationRunnerGetTargetStream.IsBlocking = true;
            operationRunnerGetTargetStream.Run(
                             delegate(object input, IProgressMonitor monitor)
                             {
                                 monitor.BeginWork(SCMUILibraryResources.FetchingLockTarget, 10);
                                 try
                                 {
                                     return FindTargetStreamId(new SubProgressMonitor(monitor, 8));
                                 }
                                 finally
                                 { monitor.Done(); }
                             },
                             null,
                             delegate(object input, string output, bool isCancelled, Exception error)
                             {
                                 if (!isCancelled && error == null)
                                 {
                                     targetStreamId = output;
                                 }
                             }
            );
            return targetStreamId;
        }

        /// <summary>
        /// Fills parentItemType, targetItemType, targetWorkspaceItemId and streamName from the
        /// workspace details. If the parent lookup returns null, both types stay Unknown.
        /// </summary>
        private void ExtractTargetDetails(IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);
            try
            {
                // We first determine the type the selected parent(Workspace or Stream)
                this.parentItemType = targetItemType = ParentItemType.Unknown;
                var workspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(
                    repository, parentWorkspaceItemId,
                    false, true,
                    new SubProgressMonitor(monitor, 5));

                if (workspaceDetails != null)
                {
                    // In case the parent itself is a stream just return the parent value itself
                    parentItemType = workspaceDetails.Stream == true ? ParentItemType.Stream : ParentItemType.Workspace;
                    if (parentItemType == ParentItemType.Stream)
                    {
                        // A stream parent needs no flow target; its own name becomes the stream
                        // name.
                        streamName = workspaceDetails.Name;
                    }
                    else
                    {
                        // If targeted workspace is not a flow target, then no other target . Done.
                        if (workspaceDetails.FlowEntries != null && workspaceDetails.FlowEntries.Length > 0)
                        {
                            // Need to Get the currently allowed flowTarget
                            foreach (var flowEntry in workspaceDetails.FlowEntries)
                            {
                                // Only the first flow entry marked as the current outgoing flow is
                                // used.
                                if (flowEntry.CurrentOutgoingFlow)
                                {
                                    targetWorkspaceItemId = flowEntry.WorkspaceItemId;
                                    break;
                                }
                            }

                            // Set to None before the target lookup, so it stays None when there is
                            // no current outgoing flow or the target's details come back null.
                            targetItemType = ParentItemType.None;
                            // targetWorkspaceItemId can be null, if both views are not loaded
                            if (targetWorkspaceItemId != null)
                            {
                                var targetWorkspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(
                                    repository, targetWorkspaceItemId,
                                    false, false,
                                    new SubProgressMonitor(monitor, 5));
                                if (targetWorkspaceDetails != null)
                                {
                                    targetItemType = targetWorkspaceDetails.Stream == true ? ParentItemType.Stream : ParentItemType.Workspace;
                                    // A target workspace sets streamName to empty, so
                                    // GetTargetStreamName never reports a workspace's name as a
                                    // stream name.
                                    streamName = (targetItemType == ParentItemType.Stream) ? targetWorkspaceDetails.Name : string.Empty;
                                }
                            }
                        }
                        else
                        {
                            targetItemType = ParentItemType.None;
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Called for its side effect of resolving the target; returns an empty string when locks
        /// do not resolve to a stream.
        /// </summary>
        public string GetTargetStreamName(IProgressMonitor monitor)
        {
            FindTargetStreamId(monitor);
            return streamName;
        }

        /// <summary>
        /// Keeps the message passed to the constructor in its own Message property.
        /// </summary>
        internal class LockTargetNotStreamException : Exception
        {
            public string Message { get; private set; }
            public LockTargetNotStreamException(string message)
            {
                Message = message;
            }
        }
    }
}
