/*
 * Turns build data on the server into wrappers for the build views. Every public method resolves a
 * typed REST service from the repository's ServiceInterfaceManager, sends a parameter DTO and maps
 * the returned DTOs onto wrapper objects. The class keeps no state of its own, so the shared
 * default instance and any new instance behave the same. Result data is read in steps: first
 * result item ids, then records in the reduced or full profile. A record's contributions item then
 * leads to contributions, activities, JUnit, compile, snapshot and work item data. A null reply,
 * or a null array inside a reply, becomes an empty list or null rather than an exception.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.rest;
using com.ibm.team.build.service.rest;
using com.ibm.team.foundation.dtos.wrappers.build;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.build.client
{
    /// <summary>
    /// The build views' one way to the server: every call goes through the build service
    /// contracts (com.ibm.team.build.service.rest) over the repository's typed REST proxies, and
    /// turns the DTOs into the wrappers the views use.
    /// </summary>
    public class BuildClient
    {
        /// <summary>Profile asking the server for the small form of records (lists, tree).</summary>
        public const string REDUCED_PROFILE = "reduced";
        /// <summary>
        /// Profile for the complete record, used where one result or a chosen set of results is
        /// read in detail (GetBuildResults, GetBuildResultWrapper).
        /// </summary>
        public const string FULL_PROFILE = "full";

        /// <summary>
        /// The class has no instance fields, so this shared instance carries no state and callers
        /// on any thread reach the same stateless methods.
        /// </summary>
        private static readonly BuildClient defaultInstance = new BuildClient();

        public static BuildClient DefaultInstance
        {
            get { return defaultInstance; }
        }

        private static ServiceInterfaceManager Services(ITeamRepository repository)
        {
            // The manager is looked up again on every call, so each operation uses the proxies of
            // the repository it is given; every helper below goes through here.
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
        }

        private static IBuildSystemRestService BuildSystem(ITeamRepository repository)
        {
            // Build system service used for the definition tree, status records, engines,
            // requests, results, records and the queue.
            return Services(repository).GetBuildRestServiceInterface<IBuildSystemRestService>();
        }

        private static string RepositoryURL(ITeamRepository repository)
        {
            // Stored on every wrapper built here, tying the wrapper to the repository it was read
            // from.
            return repository.ConnectionInfo.RepositoryURI;
        }

        private static string Id(IItemHandle handle)
        {
            // Null-tolerant read: an absent handle, such as a result without an activities item,
            // gives a null id instead of throwing.
            return handle == null ? null : handle.ItemId;
        }

        #region Definitions, folders, engines

        private static BuildDefinitionWrapper ToWrapper(ITeamRepository repository, BuildItemNamePairDTO pair, string projectAreaId)
        {
            // The pair's Name becomes the wrapper's display name. The owning process area is null
            // when the server sent no ProcessArea handle.
            BuildDefinitionWrapper wrapper = new BuildDefinitionWrapper(RepositoryURL(repository), pair.Name, Id(pair.Item), projectAreaId);
            wrapper.OwningProcessArea = Id(pair.ProcessArea);
            return wrapper;
        }

        /// <summary>
        /// Always assigns both out lists, even when children or its Children array is null, so
        /// callers can enumerate them without null checks; null pairs and pairs without an item are
        /// dropped.
        /// </summary>
        private static void SplitChildren(ITeamRepository repository, string projectAreaId, BuildItemNamePairDTOArray children,
            out IEnumerable<BuildDefinitionWrapper> definitions, out IEnumerable<BuildFolderWrapper> folders)
        {
            List<BuildDefinitionWrapper> defs = new List<BuildDefinitionWrapper>();
            List<BuildFolderWrapper> dirs = new List<BuildFolderWrapper>();
            if (children != null && children.Children != null)
            {
                foreach (BuildItemNamePairDTO pair in children.Children)
                {
                    if (pair == null || pair.Item == null)
                    {
                        continue;
                    }
                    // Folders are told from definitions by the item's type.
                    if (pair.Item is BuildFolder || (pair.Item.TypeName != null && pair.Item.TypeName.EndsWith("BuildFolder", StringComparison.Ordinal)))
                    {
                        // Either test is enough. A deserialized BuildFolder instance matches
                        // directly; otherwise a type name such as com.ibm.team.build.BuildFolder
                        // matches by its suffix. The ordinal, case-sensitive comparison means a
                        // name ending in buildfolder would count as a definition.
                        BuildFolderWrapper folder = new BuildFolderWrapper(RepositoryURL(repository), pair.Name, pair.Item.ItemId, projectAreaId);
                        folder.OwningProcessArea = Id(pair.ProcessArea);
                        dirs.Add(folder);
                    }
                    else
                    {
                        // Anything that is not a folder, whatever its type, is listed as a
                        // definition.
                        defs.Add(ToWrapper(repository, pair, projectAreaId));
                    }
                }
            }
            definitions = defs;
            folders = dirs;
        }

        /// <summary>
        /// The definitions and folders at the top of a project area (the uncategorized folder).
        /// </summary>
        public void GetTopLevelDefinitions(ITeamRepository repository, string projectAreaId,
            out IEnumerable<BuildDefinitionWrapper> definitions, out IEnumerable<BuildFolderWrapper> folders, IProgressMonitor monitor)
        {
            // The top level is asked of the build system's getchildren with no folder id. Child
            // team areas and process area handles are included, so each wrapper's
            // OwningProcessArea can be filled.
            BuildDefinitionParms parms = new BuildDefinitionParms { projectAreaUUID = projectAreaId, includeChildTeamAreas = true, includeProcessAreaHandles = true };
            SplitChildren(repository, projectAreaId, BuildSystem(repository).getchildren(parms), out definitions, out folders);
        }

        /// <summary>
        /// The definitions and folders in a folder.
        /// </summary>
        public void GetChildrenOfBuildFolder(ITeamRepository repository, string projectAreaId, string folderId,
            out IEnumerable<BuildDefinitionWrapper> definitions, out IEnumerable<BuildFolderWrapper> folders, IProgressMonitor monitor)
        {
            BuildDefinitionParms parms = new BuildDefinitionParms { projectAreaUUID = projectAreaId, includeChildTeamAreas = true, includeProcessAreaHandles = true };
            // A folder's contents come from the contribution service's getChildren, keyed by
            // folder id, with the same parameters as the top level; the split into definitions and
            // folders is shared.
            IBuildResultContributionService service = Services(repository).GetBuildResultContributionServiceInterface<IBuildResultContributionService>();
            SplitChildren(repository, projectAreaId, service.getChildren(folderId, parms), out definitions, out folders);
        }

        /// <summary>
        /// A folder with the folders above it, nearest parent first.
        /// </summary>
        public BuildFolderPathWrapper GetAncestors(ITeamRepository repository, BuildFolderWrapper folder, IProgressMonitor monitor)
        {
            IBuildResultContributionService service = Services(repository).GetBuildResultContributionServiceInterface<IBuildResultContributionService>();
            // Only the folder's item id is sent; every ancestor wrapper below copies its project
            // area from the given folder.
            BuildItemNamePairDTOArray ancestors = service.getBuildFolderAncestors(folder.ItemId);
            List<BuildFolderWrapper> result = new List<BuildFolderWrapper>();
            if (ancestors != null && ancestors.Children != null)
            {
                foreach (BuildItemNamePairDTO pair in ancestors.Children)
                {
                    // Ancestors keep the server's order and get no OwningProcessArea, unlike the
                    // children listed by SplitChildren.
                    result.Add(new BuildFolderWrapper(RepositoryURL(repository), pair.Name, Id(pair.Item), folder.OwningProjectArea));
                }
            }
            // With no ancestors returned, the path holds the folder and an empty list.
            return new BuildFolderPathWrapper(folder, result);
        }

        public BuildDefinition GetBuildDefinition(ITeamRepository repository, string definitionItemId)
        {
            IBuildSystemUrlService service = Services(repository).GetBuildUrlServiceInterface<IBuildSystemUrlService>();
            // Unlike most reads here, this returns the service's BuildDefinition DTO itself rather
            // than a wrapper.
            return service.getDefiniton(new BuildDefintionParms { defintionUUID = definitionItemId });
        }

        private static BuildDefinitionStatusWrapper ToStatusWrapper(BuildDefinitionStatusRecordDTO record)
        {
            BuildDefinition definition = record.BuildDefinition;
            // Both definition fields become null when the record has no definition; the status is
            // that of the last completed build.
            return new BuildDefinitionStatusWrapper(definition != null ? definition.ItemId : null, definition != null ? definition.Id : null,
                record.LastCompletedBuildStatus);
        }

        /// <summary>
        /// The status records (definition and status of its last completed build) of the given
        /// definitions, in the reduced profile.
        /// </summary>
        public List<BuildDefinitionStatusWrapper> GetBuildDefinitionStatusRecordsInReducedProfile(ITeamRepository repository, IList<string> definitionIds, IProgressMonitor monitor)
        {
            // The ids are copied into an array because the parameter's uuid field is a string
            // array; an empty list sends an empty array.
            string[] ids = new string[definitionIds.Count];
            definitionIds.CopyTo(ids, 0);
            BuildDefinitionStatusRecordDTOArray records = BuildSystem(repository).getdefinitionstatusrecords(
                new BuildDefinitionStatusRecordParm { profile = REDUCED_PROFILE, uuid = ids });
            List<BuildDefinitionStatusWrapper> result = new List<BuildDefinitionStatusWrapper>();
            if (records != null && records.StatusRecords != null)
            {
                // One wrapper per record, in the server's order, so the list need not line up with
                // definitionIds.
                foreach (BuildDefinitionStatusRecordDTO record in records.StatusRecords)
                {
                    result.Add(ToStatusWrapper(record));
                }
            }
            return result;
        }

        public BuildDefinitionStatusWrapper GetBuildDefinitionStatusRecordsInReducedProfile(ITeamRepository repository, string definitionId, IProgressMonitor monitor)
        {
            // Single-id form: asks with a one-element list and returns the first wrapper, or null
            // when the server returned no record.
            List<BuildDefinitionStatusWrapper> records = GetBuildDefinitionStatusRecordsInReducedProfile(repository, new List<string> { definitionId }, monitor);
            return records.Count > 0 ? records[0] : null;
        }

        /// <summary>
        /// The engines of a project area with their status.
        /// </summary>
        public List<BuildEngineWrapper> GetEngines(ITeamRepository repository, string projectAreaId)
        {
            // One request covers every engine of the project area, in the reduced profile.
            BuildEngineStatusRecordsDTO records = BuildSystem(repository).getenginestatusrecords(
                new BuildEngineStatusRecordsParm { projectAreaUUID = projectAreaId, profile = REDUCED_PROFILE });
            List<BuildEngineWrapper> result = new List<BuildEngineWrapper>();
            if (records != null && records.EngineStatusRecords != null)
            {
                foreach (BuildEngineStatusRecordDTO record in records.EngineStatusRecords)
                {
                    // Records without an engine are dropped, so the list can be shorter than the
                    // server's.
                    if (record.BuildEngine == null)
                    {
                        continue;
                    }
                    BuildEngineWrapper wrapper = new BuildEngineWrapper(RepositoryURL(repository));
                    wrapper.ItemId = record.BuildEngine.ItemId;
                    wrapper.Id = record.BuildEngine.Id;
                    wrapper.OwningProjectArea = projectAreaId;
                    wrapper.OwningProcessArea = record.ProcessArea != null ? record.ProcessArea.ItemId : null;
                    // The threshold flag wins over the Active flag. For example, threshold
                    // exceeded with Active false gives ATTENTION_WARNING; not exceeded with Active
                    // true gives ACTIVE; not exceeded with Active false gives INACTIVE.
                    wrapper.EngineStatus = record.MonitoringThresholdExceeded ? BuildEngineStatusType.ATTENTION_WARNING
                        : (record.BuildEngine.Active ? BuildEngineStatusType.ACTIVE : BuildEngineStatusType.INACTIVE);
                    result.Add(wrapper);
                }
            }
            return result;
        }

        public void MoveBuildDefinition(ITeamRepository repository, BuildDefinitionWrapper definition, BuildFolderWrapper target, IProgressMonitor monitor)
        {
            // The type name tells the server what kind of item moves; Move sends it with the
            // definition's item id.
            Move(repository, definition.ItemId, "com.ibm.team.build.BuildDefinition", target.ItemId);
        }

        public void MoveBuildDefinitionToUncategorized(ITeamRepository repository, BuildDefinitionWrapper definition, IProgressMonitor monitor)
        {
            // A null target makes Move call the uncategorized endpoint, which returns the
            // definition to the project area's top level listed by GetTopLevelDefinitions.
            Move(repository, definition.ItemId, "com.ibm.team.build.BuildDefinition", null);
        }

        public void MoveBuildFolder(ITeamRepository repository, BuildFolderWrapper folder, BuildFolderWrapper target, IProgressMonitor monitor)
        {
            Move(repository, folder.ItemId, "com.ibm.team.build.BuildFolder", target.ItemId);
        }

        public void MoveBuildFolderToUncategorized(ITeamRepository repository, BuildFolderWrapper folder, IProgressMonitor monitor)
        {
            Move(repository, folder.ItemId, "com.ibm.team.build.BuildFolder", null);
        }

        /// <summary>
        /// Sends exactly one item per call. A null target folder id selects
        /// putBuildFolderUncategorized; any other id is sent to putBuildFolder as the destination.
        /// </summary>
        private static void Move(ITeamRepository repository, string itemId, string typeName, string targetFolderId)
        {
            IBuildResultPutService service = Services(repository).GetBuildResultPutServiceInterface<IBuildResultPutService>();
            BuildItemMoveParms parms = new BuildItemMoveParms { items = new BuildMoveItem[] { new BuildMoveItem(itemId, typeName, null) } };
            if (targetFolderId == null)
            {
                service.putBuildFolderUncategorized(parms);
            }
            else
            {
                service.putBuildFolder(targetFolderId, parms);
            }
        }

        #endregion

        #region Requests and results

        /// <summary>
        /// Asks the server whether a build of the definition can be requested now: "OK",
        /// "WARNING" or "ERROR" with the reasons' codes.
        /// </summary>
        public BuildRequestCheckingResultDTO BuildRequestCheck(ITeamRepository repository, string definitionItemId)
        {
            // The check DTO is returned unchanged; callers read its outcome and reason codes
            // themselves.
            return Services(repository).GetBuildRequestCheckServiceInterface<IBuildRequestCheckService>().getRequestCheck(definitionItemId);
        }

        /// <summary>
        /// A null sequence gives an empty array, never null, so every request carries both property
        /// arrays.
        /// </summary>
        private static BuildReqPropertyData[] ToRequestProperties(IEnumerable<BuildPropertyData> properties)
        {
            List<BuildReqPropertyData> result = new List<BuildReqPropertyData>();
            if (properties != null)
            {
                foreach (BuildPropertyData p in properties)
                {
                    // The sent value is InternalValue when set, otherwise Value. For example, a
                    // property shown as x with internal value y is sent as y.
                    result.Add(new BuildReqPropertyData
                    {
                        name = p.Name,
                        value = p.InternalValue ?? p.Value,
                        description = p.Description,
                        kind = p.Kind,
                        genericEditAllowed = p.GenericEditAllowed,
                        required = p.Required,
                        hidden = p.Hidden
                    });
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Requests a build of the definition (its id), with the properties changed and removed
        /// for this request.
        /// </summary>
        public void PostBuildRequest(ITeamRepository repository, string definitionId, bool personalBuild,
            IEnumerable<BuildPropertyData> newOrModifiedProperties, IEnumerable<BuildPropertyData> removedProperties)
        {
            // allowDuplicateRequests is true on every request sent from here; callers have no
            // parameter to change it.
            BuildRequestData data = new BuildRequestData
            {
                definition = definitionId,
                personalBuild = personalBuild,
                allowDuplicateRequests = true,
                newOrModifiedProperties = ToRequestProperties(newOrModifiedProperties),
                deletedProperties = ToRequestProperties(removedProperties)
            };
            // The post returns nothing to the caller, so the new request's id is not available
            // here.
            BuildSystem(repository).postrequests(new BuildRequestParms { requestData = data });
        }

        /// <summary>
        /// Fills the wrapper first from the record's BuildResult, then from record-level fields.
        /// The order matters because the record's definition replaces the one taken from the
        /// result's handle.
        /// </summary>
        private static BuildResultWrapper ToWrapper(ITeamRepository repository, BuildResultRecordDTO record)
        {
            BuildResult result = record.BuildResult;
            BuildResultWrapper wrapper = new BuildResultWrapper(RepositoryURL(repository));
            if (result != null)
            {
                wrapper.ItemId = result.ItemId;
                wrapper.Label = result.Label;
                wrapper.BuildState = result.BuildState;
                wrapper.BuildStatus = result.BuildStatus;
                wrapper.StartTime = result.BuildStartTime;
                wrapper.Duration = result.BuildTimeTaken;
                wrapper.Tags = result.Tags;
                wrapper.DeleteAllowed = result.DeleteAllowed;
                wrapper.PersonalBuild = result.PersonalBuild;
                wrapper.BuildResultContributionsItemId = Id(result.BuildResultContributions);
                wrapper.BuildActivitiesItemId = Id(result.BuildActivities);
                wrapper.BuildDefinitonItemId = Id(result.BuildDefinition);
            }
            if (record.BuildDefinition != null)
            {
                // Replaces the item id set from result.BuildDefinition above; when the record
                // carries no definition, that handle's id stays.
                wrapper.BuildDefinitonItemId = record.BuildDefinition.ItemId;
                wrapper.BuildDefinitonId = record.BuildDefinition.Id;
            }
            if (record.BuildEngine != null)
            {
                wrapper.BuildEngineId = record.BuildEngine.Id;
            }
            if (record.Requestor != null)
            {
                wrapper.Requestor = record.Requestor.Name;
            }
            // Null when the record names no project area.
            wrapper.OwningProjectAreaUUID = Id(record.ProjectArea);
            // The properties the build ran with are those of its request's definition instance.
            if (record.BuildRequests != null && record.BuildRequests.Length > 0 && record.BuildRequests[0] != null
                && record.BuildRequests[0].BuildDefinitionInstance != null && record.BuildRequests[0].BuildDefinitionInstance.Properties != null)
            {
                // Only the first request's definition instance is read; the build's properties are
                // copied in their order with all their flags.
                foreach (BuildProperty property in record.BuildRequests[0].BuildDefinitionInstance.Properties)
                {
                    wrapper.BuildResultProperties.Add(new BuildPropertyData(property.Name, property.Value, property.Description,
                        property.Hidden, property.Kind, property.GenericEditAllowed, property.Required));
                }
            }
            wrapper.PercentComplete = record.PercentComplete;
            wrapper.IsScheduledBuild = record.ScheduledBuild;
            // The record's BuildCount is stored as the wrapper's History.
            wrapper.History = record.BuildCount;
            if (record.CurrentBuildActivities != null && record.CurrentBuildActivities.Length > 0)
            {
                // Takes the label of the last entry. For example, with three current activities
                // the third one's label is shown.
                wrapper.CurrentActivity = record.CurrentBuildActivities[record.CurrentBuildActivities.Length - 1].Label;
            }
            // InProgress judges the wrapper filled above, so this must stay after the state
            // assignments. EstimatedCompletion receives the average time taken, not a point in
            // time.
            if (record.BuildAverageData != null && BuildResultWrapper.InProgress(wrapper))
            {
                wrapper.EstimatedCompletion = record.BuildAverageData.AverageBuildTimeTaken;
            }
            return wrapper;
        }

        /// <summary>
        /// Null records or a null array give an empty list; otherwise there is one wrapper per
        /// record, in server order.
        /// </summary>
        private static List<BuildResultWrapper> ToWrappers(ITeamRepository repository, BuildResultRecordDTOArray records)
        {
            List<BuildResultWrapper> result = new List<BuildResultWrapper>();
            if (records != null && records.ResultRecords != null)
            {
                foreach (BuildResultRecordDTO record in records.ResultRecords)
                {
                    result.Add(ToWrapper(repository, record));
                }
            }
            return result;
        }

        /// <summary>
        /// The key goes to exactly one of the two UUID fields; null ids asks for every record of
        /// that key. For example, key E1 with isDefinition false gives engineUUID E1 and
        /// definitionUUID null.
        /// </summary>
        private static BuildResultsRecordsParms RecordsParms(string key, bool isDefinition, string[] ids, string profile)
        {
            return new BuildResultsRecordsParms
            {
                definitionUUID = isDefinition ? key : null,
                engineUUID = isDefinition ? null : key,
                uuid = ids,
                profile = profile
            };
        }

        /// <summary>
        /// The results of a definition (isDefinition) or of an engine, newest first, holding only
        /// their item ids; their records are fetched in batches by item id.
        /// </summary>
        public List<BuildResultWrapper> GetBuildResultItemIds(ITeamRepository repository, string key, bool isDefinition)
        {
            // Only the item ids of this reply are kept, so the reduced profile is enough here.
            BuildResultArray results = BuildSystem(repository).getresults(new BuildResultsParms
            {
                definitionUUID = isDefinition ? key : null,
                engineUUID = isDefinition ? null : key,
                profile = REDUCED_PROFILE
            });
            List<BuildResultWrapper> ids = new List<BuildResultWrapper>();
            if (results != null && results.BuildResults != null)
            {
                foreach (BuildResult result in results.BuildResults)
                {
                    // Each wrapper holds only ItemId and the repository URL; other fields keep
                    // their defaults until records are fetched by id.
                    ids.Add(new BuildResultWrapper(RepositoryURL(repository)) { ItemId = result.ItemId });
                }
            }
            return ids;
        }

        /// <summary>The records of the given results of a definition.</summary>
        public List<BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, string definitionId, string[] resultIds)
        {
            return GetBuildResultsWithReducedProfile(repository, definitionId, resultIds, true);
        }

        /// <summary>The records of the given results of a definition or an engine.</summary>
        public List<BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, string key, string[] resultIds, bool isDefinition)
        {
            // Records only for the listed ids, restricted to the definition or engine named by
            // key.
            return ToWrappers(repository, BuildSystem(repository).getresultrecords(RecordsParms(key, isDefinition, resultIds, REDUCED_PROFILE)));
        }

        /// <summary>The records of all results of a definition or an engine.</summary>
        public List<BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, string key, bool isDefinition)
        {
            // Sending null ids asks for every result record of the definition or engine.
            return ToWrappers(repository, BuildSystem(repository).getresultrecords(RecordsParms(key, isDefinition, null, REDUCED_PROFILE)));
        }

        /// <summary>
        /// The full records of the given results of a definition.
        /// </summary>
        public static List<BuildResultWrapper> GetBuildResults(ITeamRepository repository, string definitionId, string[] resultIds, IProgressMonitor monitor)
        {
            // Static, unlike its neighbours; the full profile asks for the complete records of the
            // listed results.
            return ToWrappers(repository, BuildSystem(repository).getresultrecords(RecordsParms(definitionId, true, resultIds, FULL_PROFILE)));
        }

        /// <summary>
        /// One result with its full record, found by its item id alone.
        /// </summary>
        public BuildResultWrapper GetBuildResultWrapper(ITeamRepository repository, string resultId, IProgressMonitor monitor)
        {
            // With a null key and isDefinition true, both UUID fields are null, so the result is
            // found by its id alone; the first record is returned, or null when none came back.
            List<BuildResultWrapper> results = ToWrappers(repository, BuildSystem(repository).getresultrecords(RecordsParms(null, true, new string[] { resultId }, FULL_PROFILE)));
            return results.Count > 0 ? results[0] : null;
        }

        /// <summary>The requests waiting in the queue of a project area.</summary>
        public List<BuildResultWrapper> GetBuildQueue(ITeamRepository repository, string projectAreaId)
        {
            // Queued requests come back as result records and are mapped the same way as results.
            return ToWrappers(repository, BuildSystem(repository).getqueue(new BuildQueueParm { projectAreaUUID = projectAreaId, profile = REDUCED_PROFILE }));
        }

        /// <summary>What an engine is building and has waiting.</summary>
        public List<BuildResultWrapper> GetBuildActivity(ITeamRepository repository, string engineId)
        {
            // Same getqueue call; the parameter type (BuildActivityParm, keyed by engine) selects
            // the engine's activity instead of a project area's queue.
            return ToWrappers(repository, BuildSystem(repository).getqueue(new BuildActivityParm { engineUUID = engineId, profile = REDUCED_PROFILE }));
        }

        /// <summary>
        /// A state change is a put of the new state string on the result, by its item id.
        /// </summary>
        private static void PutState(ITeamRepository repository, string resultId, string state)
        {
            Services(repository).GetBuildResultPutServiceInterface<IBuildResultPutService>().putBuildResult(resultId, new BuildStateParms { buildState = state });
        }

        /// <summary>Ends a running build as incomplete.</summary>
        public void AbandonBuild(ITeamRepository repository, string resultId)
        {
            // Sends STATE_INCOMPLETE for the result.
            PutState(repository, resultId, BuildResultWrapper.STATE_INCOMPLETE);
        }

        /// <summary>Cancels a build that has not started.</summary>
        public void CancelBuild(ITeamRepository repository, string resultId)
        {
            // Sends STATE_CANCELED for the result.
            PutState(repository, resultId, BuildResultWrapper.STATE_CANCELED);
        }

        public void DeleteBuildResult(ITeamRepository repository, string resultId)
        {
            // The result is deleted by item id through the delete service; the wrapper's
            // DeleteAllowed flag is not consulted here.
            Services(repository).GetBuildResultDeleteServiceInterface<IBuildResultDeleteService>().deleteBuildResult(resultId);
        }

        /// <summary>Sets the tags of a result (comma separated).</summary>
        public void TagBuildResult(ITeamRepository repository, string resultId, string tags)
        {
            // The whole tag string is sent in one put, so the result's tags become exactly what
            // tags holds; deleteAllowed goes as true each time.
            Services(repository).GetBuildResultPutServiceInterface<IBuildResultPutService>().putBuildTag(resultId, new BuildTagParms { tags = tags, deleteAllowed = true });
        }

        /// <summary>
        /// Streams a content (log, artifact) of the repository to the reporter.
        /// </summary>
        public void GetContent(ITeamRepository repository, string contentId, IProgressMonitor monitor, IBytesReporter reporter)
        {
            // The download proxy pushes the content to the reporter in chunks; the monitor is
            // handed through to it.
            Services(repository).GetContentDownloadProxy<IBuildFileContentRestService>().getcontent(contentId, monitor, reporter);
        }

        #endregion
            #region Contributions, activities, tests, compile, work items

        /// <summary>
        /// URL service that returns single items by id: contributions, activities, JUnit suites and
        /// classes, compile items and snapshots.
        /// </summary>
        private static IBuildSystemUrlService Urls(ITeamRepository repository)
        {
            return Services(repository).GetBuildUrlServiceInterface<IBuildSystemUrlService>();
        }

        private static string ContentId(com.ibm.team.repository.Content content)
        {
            // A missing content or content id gives an empty string, not null, so test case
            // wrappers always hold a string.
            return content == null || content.ContentId == null ? string.Empty : content.ContentId;
        }

        /// <summary>
        /// The contributions of a result (its contributions item), each with its type, label,
        /// component, content and properties.
        /// </summary>
        public List<BuildResultContributionWrapper> GetBuildResultContributions(ITeamRepository repository, string contributionsItemId, IProgressMonitor monitor)
        {
            List<BuildResultContributionWrapper> result = new List<BuildResultContributionWrapper>();
            // With no contributions item there is nothing to ask for, so an empty list is returned
            // without a server call.
            if (string.IsNullOrEmpty(contributionsItemId))
            {
                return result;
            }
            BuildResultContributions contributions = Urls(repository).getBuildResultContributions(new BuildResultContributionParms { contributionsID = contributionsItemId });
            if (contributions == null || contributions.Contributions == null)
            {
                return result;
            }
            foreach (BuildResultContribution contribution in contributions.Contributions)
            {
                if (contribution == null)
                {
                    continue;
                }
                // ItemId comes from the extended contribution handle and ContentId from its
                // extended data; either is null when the server sent none.
                BuildResultContributionWrapper wrapper = new BuildResultContributionWrapper(RepositoryURL(repository))
                {
                    ExtendedContributionTypeId = contribution.ExtendedContributionTypeId,
                    Label = contribution.Label,
                    ComponentName = contribution.ComponentName,
                    Status = contribution.ContributionStatus,
                    TimeTaken = contribution.TimeTaken,
                    ItemId = Id(contribution.ExtendedContribution),
                    ContentId = contribution.ExtendedContributionData == null ? null : contribution.ExtendedContributionData.ContentId
                };
                if (contribution.ExtendedContributionProperties != null)
                {
                    foreach (ContributionProperty property in contribution.ExtendedContributionProperties)
                    {
                        if (property != null && property.Name != null)
                        {
                            // Assignment by key means a repeated property name keeps its last
                            // value. For example, two url properties leave the second one's value.
                            // Properties without a name are skipped.
                            wrapper.Properties[property.Name] = property.Value;
                        }
                    }
                }
                result.Add(wrapper);
            }
            return result;
        }

        /// <summary>The contributions of the given type, in their order.</summary>
        public List<BuildResultContributionWrapper> FilterBuildResultContributions(List<BuildResultContributionWrapper> contributions, string type, IProgressMonitor monitor)
        {
            List<BuildResultContributionWrapper> result = new List<BuildResultContributionWrapper>();
            if (contributions != null)
            {
                foreach (BuildResultContributionWrapper contribution in contributions)
                {
                    // Exact, case-sensitive match on the type id; a null type or null list gives
                    // an empty result, and the input order is kept.
                    if (contribution != null && type != null && type.Equals(contribution.ExtendedContributionTypeId))
                    {
                        result.Add(contribution);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A result with its full record, its contributions and the properties it ran with.
        /// </summary>
        public BuildResultWrapper GetBuildResultWrapperWithContributions(ITeamRepository repository, string resultId, IProgressMonitor monitor)
        {
            // Two round trips: the full record, then its contributions. Null is returned when the
            // result is not found.
            BuildResultWrapper wrapper = GetBuildResultWrapper(repository, resultId, monitor);
            if (wrapper != null)
            {
                // An empty contributions item id on the record yields an empty contributions list
                // rather than null.
                wrapper.BuildResultContributionWrappers = GetBuildResultContributions(repository, wrapper.BuildResultContributionsItemId, monitor);
            }
            return wrapper;
        }

        /// <summary>
        /// The activities of a result, each with its parent's id (the activity listing it as a
        /// child).
        /// </summary>
        public List<BuildActivityWrapper> GetBuildActivities(ITeamRepository repository, string activitiesItemId, IProgressMonitor monitor)
        {
            List<BuildActivityWrapper> result = new List<BuildActivityWrapper>();
            if (string.IsNullOrEmpty(activitiesItemId))
            {
                return result;
            }
            BuildActivities activities = Urls(repository).getBuildActivities(new BuildResultActivitiesParams { buildResultActivitiesUUID = activitiesItemId });
            if (activities == null || activities.Activities == null)
            {
                return result;
            }
            // Two passes are needed because a child may come before the activity that lists it.
            // The first pass maps each child id to its parent's UniqueId; if two activities list
            // the same child, the later one wins.
            Dictionary<string, string> parents = new Dictionary<string, string>();
            foreach (BuildActivity activity in activities.Activities)
            {
                if (activity != null && activity.ChildActivityIds != null)
                {
                    foreach (BuildActivityId child in activity.ChildActivityIds)
                    {
                        if (child != null && child.Id != null)
                        {
                            parents[child.Id] = activity.UniqueId;
                        }
                    }
                }
            }
            foreach (BuildActivity activity in activities.Activities)
            {
                if (activity == null)
                {
                    continue;
                }
                string parent;
                // A null UniqueId is looked up as an empty string, since a null dictionary key
                // would throw. Activities listed by no parent get a null ParentId.
                parents.TryGetValue(activity.UniqueId ?? string.Empty, out parent);
                // Wrappers keep the server's activity order; the parent links alone give the tree.
                result.Add(new BuildActivityWrapper
                {
                    Id = activity.UniqueId,
                    ParentId = parent,
                    Label = activity.Label,
                    StartTime = activity.StartTime,
                    Duration = activity.TimeTaken,
                    // An activity still running has taken no time yet.
                    IsComplete = activity.TimeTaken > 0
                });
            }
            return result;
        }

        /// <summary>
        /// The JUnit results of a result by component: the counts the server sums per component,
        /// and the test suite contributions of that component among the result's contributions.
        /// </summary>
        public List<JUnitTestComponentWrapper> GetBuildResultJUnitComponents(ITeamRepository repository, BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            // The dictionary finds a component by name, while the list keeps first-seen order. For
            // example, JUnit contributions in components A, empty and A give A (two item ids,
            // times summed) and NO_COMPONENT. A result whose contributions were never loaded
            // yields an empty list.
            Dictionary<string, JUnitTestComponentWrapper> byName = new Dictionary<string, JUnitTestComponentWrapper>();
            List<JUnitTestComponentWrapper> result = new List<JUnitTestComponentWrapper>();
            foreach (BuildResultContributionWrapper contribution in FilterBuildResultContributions(resultWrapper.BuildResultContributionWrappers, BuildResultContributionType.JUnit, monitor))
            {
                // The same empty-name mapping is applied to the server's component names below, so
                // the two sides match.
                string name = string.IsNullOrEmpty(contribution.ComponentName) ? NO_COMPONENT : contribution.ComponentName;
                JUnitTestComponentWrapper component;
                if (!byName.TryGetValue(name, out component))
                {
                    component = new JUnitTestComponentWrapper { ComponentName = name };
                    byName[name] = component;
                    result.Add(component);
                }
                component.ItemIds.Add(contribution.ItemId);
                component.TimeTaken += contribution.TimeTaken;
            }
            // With no JUnit contributions, or no contributions item, the counts call is skipped
            // and the counts keep their defaults.
            if (result.Count == 0 || string.IsNullOrEmpty(resultWrapper.BuildResultContributionsItemId))
            {
                return result;
            }
            // Counts come in one call for all components and are matched by name; server
            // components with no JUnit contribution here are ignored.
            BuildTestComponentDTOArray counts = Services(repository).GetBuildResultContributionServiceInterface<IBuildResultContributionService>()
                .getComponents(resultWrapper.BuildResultContributionsItemId);
            if (counts != null && counts.Components != null)
            {
                foreach (JUnitComponentDTO dto in counts.Components)
                {
                    JUnitTestComponentWrapper component;
                    if (dto != null && byName.TryGetValue(string.IsNullOrEmpty(dto.Name) ? NO_COMPONENT : dto.Name, out component))
                    {
                        component.TestCount = dto.TestCount;
                        component.ErrorCount = dto.ErrorCount;
                        component.FailureCount = dto.FailureCount;
                    }
                }
            }
            return result;
        }

        /// <summary>The server's name of the component of results that belong to none.</summary>
        public const string NO_COMPONENT = "no component";

        /// <summary>
        /// One URL service call per suite id, made in turn. Suites not found are skipped, so the
        /// list can be shorter than the ids. The label is always empty.
        /// </summary>
        public List<JUnitTestSuiteContributionWrapper> GetBuildResultJUnitTestSuiteContributions(ITeamRepository repository, List<string> suiteItemIds, IProgressMonitor monitor)
        {
            List<JUnitTestSuiteContributionWrapper> result = new List<JUnitTestSuiteContributionWrapper>();
            foreach (string id in suiteItemIds)
            {
                JUnitTestSuiteContribution suite = Urls(repository).getJUnitTestSuiteContribution(new BuildResultJUnitContributionParams { JUnitContributionUUID = id });
                if (suite == null)
                {
                    continue;
                }
                JUnitTestSuiteContributionWrapper wrapper = new JUnitTestSuiteContributionWrapper
                {
                    ItemId = id,
                    TestContributionName = suite.TestSuiteClassName,
                    TestContributionLabel = string.Empty,
                    TestCount = suite.TestCount,
                    ErrorCount = suite.ErrorCount,
                    FailureCount = suite.FailureCount
                };
                if (suite.TestClasses != null)
                {
                    foreach (IJUnitTestClassHandle testClass in suite.TestClasses)
                    {
                        // The class ids gathered here feed GetBuildResultJUnitTestClassWrappers; a
                        // null handle adds a null id.
                        wrapper.JUnitTestClassItemIds.Add(Id(testClass));
                    }
                }
                result.Add(wrapper);
            }
            return result;
        }

        /// <summary>
        /// One call per test class id; suites or classes not found are skipped. The error and
        /// failure content ids of the test cases can be read as text with GetContentString.
        /// </summary>
        public List<JUnitTestClassWrapper> GetBuildResultJUnitTestClassWrappers(ITeamRepository repository, List<string> testClassItemIds, IProgressMonitor monitor)
        {
            List<JUnitTestClassWrapper> result = new List<JUnitTestClassWrapper>();
            foreach (string id in testClassItemIds)
            {
                JUnitTestClass testClass = Urls(repository).getJUnitTestClass(new BuildResultJUnitTestClassParams { JUnitTestClassUUID = id });
                if (testClass == null)
                {
                    continue;
                }
                JUnitTestClassWrapper wrapper = new JUnitTestClassWrapper
                {
                    ItemId = id,
                    TestClassName = testClass.ClassName,
                    TestCount = testClass.TestCount,
                    ErrorCount = testClass.ErrorCount,
                    FailureCount = testClass.FailureCount,
                    TimeTaken = testClass.TimeTaken,
                    RunOrder = testClass.Ordinal
                };
                if (testClass.TestCases != null)
                {
                    foreach (JUnitTestCase testCase in testClass.TestCases)
                    {
                        // RunOrder comes from the case's Ordinal; ContentId turns missing error or
                        // failure data into empty strings.
                        wrapper.TestCaseWrappers.Add(new JUnitTestCaseWrapper
                        {
                            Name = testCase.Name,
                            Error = testCase.Error,
                            Failure = testCase.Failure,
                            TimeTaken = testCase.TimeTaken,
                            RunOrder = testCase.Ordinal,
                            ErrorContentId = ContentId(testCase.ErrorData),
                            FailureContentId = ContentId(testCase.FailureData)
                        });
                    }
                }
                result.Add(wrapper);
            }
            return result;
        }

        /// <summary>A content of the repository as text (UTF-8).</summary>
        public string GetContentString(ITeamRepository repository, string contentId)
        {
            // The whole content is gathered in memory before decoding, and a NullProgressMonitor
            // is passed because no progress is shown.
            BytesCollector collector = new BytesCollector();
            GetContent(repository, contentId, new NullProgressMonitor(), collector);
            // Decoded as UTF-8 only after every chunk has arrived, so a multi-byte character split
            // across two chunks still decodes whole.
            return System.Text.Encoding.UTF8.GetString(collector.Bytes.ToArray());
        }

        /// <summary>
        /// Appends each chunk in arrival order, ignoring null chunks; every report returns true
        /// with no exception.
        /// </summary>
        private sealed class BytesCollector : IBytesReporter
        {
            public readonly List<byte> Bytes = new List<byte>();

            public bool ReportBytes(byte[] reportedBytes, out Exception exp)
            {
                exp = null;
                if (reportedBytes != null)
                {
                    Bytes.AddRange(reportedBytes);
                }
                return true;
            }
        }

        /// <summary>
        /// The compile results of a result, one per compile contribution (component), with their
        /// packages, sources and problems.
        /// </summary>
        public List<CompileComponentWrapper> GetBuildResultCompileContributions(ITeamRepository repository, BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            // A result without a contributions item gives an empty list without any server call.
            List<CompileComponentWrapper> result = new List<CompileComponentWrapper>();
            if (string.IsNullOrEmpty(resultWrapper.BuildResultContributionsItemId))
            {
                return result;
            }
            // The contribution service lists the compile contributions. Each one is then fetched
            // in full, with one call per contribution and one per package at every depth.
            BuildCompileContributionDTOArray contributions = Services(repository).GetBuildResultContributionServiceInterface<IBuildResultContributionService>()
                .getContributions(resultWrapper.BuildResultContributionsItemId);
            if (contributions == null || contributions.Contributions == null)
            {
                return result;
            }
            foreach (CompileContributionDTO dto in contributions.Contributions)
            {
                if (dto == null || dto.CompileContribution == null)
                {
                    continue;
                }
                CompileContribution contribution = Urls(repository).getCompileContribution(new BuildResultCompileContributionParams { CompilationContributionUUID = dto.CompileContribution.ItemId });
                if (contribution == null)
                {
                    continue;
                }
                // An empty component name becomes NO_COMPONENT, as it does for JUnit components.
                CompileComponentWrapper component = new CompileComponentWrapper
                {
                    ItemId = dto.CompileContribution.ItemId,
                    ComponentName = string.IsNullOrEmpty(dto.ComponentName) ? NO_COMPONENT : dto.ComponentName,
                    Label = dto.Label,
                    ErrorCount = contribution.ErrorCount,
                    WarningCount = contribution.WarningCount
                };
                // Fills the component's package tree before the component is added to the result.
                AddPackages(repository, contribution.CompilePackages, component.PackageWrappers);
                result.Add(component);
            }
            return result;
        }

        /// <summary>
        /// Depth first: each package's sources, problems and subpackages are filled before it is
        /// added to into, so a package is complete once it appears. Null handles and packages that
        /// are not found are skipped.
        /// </summary>
        private static void AddPackages(ITeamRepository repository, ICompilePackageHandle[] handles, List<CompilePackageWrapper> into)
        {
            if (handles == null)
            {
                return;
            }
            foreach (ICompilePackageHandle handle in handles)
            {
                if (handle == null)
                {
                    continue;
                }
                CompilePackage package = Urls(repository).getCompilePackage(new BuildResultCompilePackageParams { CompilePackageUUID = handle.ItemId });
                if (package == null)
                {
                    continue;
                }
                CompilePackageWrapper wrapper = new CompilePackageWrapper
                {
                    ItemId = handle.ItemId,
                    PackageName = package.PackageName,
                    ErrorCount = package.ErrorCount,
                    WarningCount = package.WarningCount
                };
                if (package.CompileSources != null)
                {
                    foreach (CompileSource source in package.CompileSources)
                    {
                        CompileSourceWrapper sourceWrapper = new CompileSourceWrapper
                        {
                            FileName = source.SourceName,
                            FilePath = source.SourcePath,
                            ErrorCount = source.ErrorCount,
                            WarningCount = source.WarningCount
                        };
                        // Errors and warnings use the same wrapper type; the IsError flag tells
                        // them apart, true here and false for warnings.
                        AddProblems(source.Errors, sourceWrapper.ErrorsWrappers, true);
                        AddProblems(source.Warnings, sourceWrapper.WarningsWrappers, false);
                        wrapper.SourceWrappers.Add(sourceWrapper);
                    }
                }
                // Subpackages are fetched by the same method, so every nesting level costs one
                // call per package.
                AddPackages(repository, package.SubCompilePackages, wrapper.SubPackageWrappers);
                into.Add(wrapper);
            }
        }

        private static void AddProblems(CompileProblem[] problems, List<CompileProblemWrapper> into, bool isError)
        {
            if (problems == null)
            {
                return;
            }
            foreach (CompileProblem problem in problems)
            {
                // One wrapper per problem, in the source's order; IsError comes from the caller.
                into.Add(new CompileProblemWrapper { LineNumber = problem.LineNumber, MessageText = problem.MessageText, SourceText = problem.SourceText, IsError = isError });
            }
        }

        /// <summary>
        /// The snapshot of a build, from its contributions (by the contributions item's id); null
        /// when the build took none.
        /// </summary>
        public BuildSnapshotWrapper GetBuildSnapshotWrapper(ITeamRepository repository, string contributionsItemId)
        {
            // Fetches the contributions first, then delegates; both steps get a
            // NullProgressMonitor.
            return GetBuildSnapshotWrapper(repository, GetBuildResultContributions(repository, contributionsItemId, new NullProgressMonitor()), new NullProgressMonitor());
        }

        /// <summary>The snapshot among a build's contributions, with its baseline set; null when none.</summary>
        public BuildSnapshotWrapper GetBuildSnapshotWrapper(ITeamRepository repository, List<BuildResultContributionWrapper> contributions, IProgressMonitor monitor)
        {
            // Only the first snapshot contribution is used; none, or one without an item id, gives
            // null.
            List<BuildResultContributionWrapper> snapshots = FilterBuildResultContributions(contributions, BuildResultContributionType.SNAPSHOT, monitor);
            if (snapshots.Count == 0 || string.IsNullOrEmpty(snapshots[0].ItemId))
            {
                return null;
            }
            BuildSnapshotWrapper wrapper = new BuildSnapshotWrapper(RepositoryURL(repository)) { ItemId = snapshots[0].ItemId, Label = snapshots[0].Label };
            // When the baseline set is not found, the wrapper is still returned with its id and
            // label but no name or owner.
            com.ibm.team.scm.BaselineSet snapshot = Urls(repository).getBuildSnapshot(new BuildSnapshotParms { snapshotItemID = wrapper.ItemId });
            if (snapshot != null)
            {
                wrapper.Name = snapshot.Name;
                wrapper.OwningWorkspaceItemId = Id(snapshot.Owner);
            }
            return wrapper;
        }

        /// <summary>
        /// The item id of the workspace a build ran in (its build workspace contribution), by the
        /// build's contributions item; null when it has none.
        /// </summary>
        public string GetBuildWorkspace(ITeamRepository repository, string contributionsItemId)
        {
            // Only the first build workspace contribution counts; the contributions are fetched
            // anew on each call.
            List<BuildResultContributionWrapper> workspaces = FilterBuildResultContributions(
                GetBuildResultContributions(repository, contributionsItemId, new NullProgressMonitor()), BuildResultContributionType.BUILD_WORKSPACE, null);
            return workspaces.Count > 0 ? workspaces[0].ItemId : null;
        }

        /// <summary>
        /// Each call costs two round trips, the full record and then its contributions; a result
        /// that is not found gives an empty list.
        /// </summary>
        private List<string> GetWorkItemUrls(ITeamRepository repository, string resultId, string type, IProgressMonitor monitor)
        {
            List<string> urls = new List<string>();
            BuildResultWrapper wrapper = GetBuildResultWrapperWithContributions(repository, resultId, monitor);
            if (wrapper == null)
            {
                return urls;
            }
            foreach (BuildResultContributionWrapper contribution in FilterBuildResultContributions(wrapper.BuildResultContributionWrappers, type, monitor))
            {
                // One entry per matching contribution, taken from its GetUrlPropVal, in
                // contribution order.
                urls.Add(contribution.GetUrlPropVal());
            }
            return urls;
        }

        /// <summary>The URLs of the work items whose changes the build included.</summary>
        public List<string> GetWorkItemsIncludedInBuild(ITeamRepository repository, string resultId, IProgressMonitor monitor)
        {
            // Reads the contributions of the WorkItemIncluded type.
            return GetWorkItemUrls(repository, resultId, BuildResultContributionType.WorkItemIncluded, monitor);
        }

        /// <summary>The URLs of the work items reported against the build.</summary>
        public List<string> GetWorkItemsReportedInBuild(ITeamRepository repository, string resultId, IProgressMonitor monitor)
        {
            // Reads the contributions of the WorkItemReported type.
            return GetWorkItemUrls(repository, resultId, BuildResultContributionType.WorkItemReported, monitor);
        }

        #endregion
    }
}
