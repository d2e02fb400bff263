/*
 * Holds a process-wide cache of file locks that is rebuilt from a server lock report and queried
 * by file path, by id triple or by component. Update replaces every lookup table with a new one.
 * It then fills contributor names, file names and path-to-key mappings from the locked shareables.
 * Last, it turns each user and team stream lock report into LockedResourcesInfo entries keyed by
 * the concatenated file, component and stream ids. Those entries read the names gathered earlier,
 * so this order has to stay. Path queries map a normalized path to its key, then look that key up
 * in the user table first and the team table second.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.locks;
using System.IO;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.registry
{
    public class LockedResourcesCache
    {
        /// <summary>
        /// One lock entry as built by ExtractInfoFromStreamLockReportDTO; IsUserLock records which
        /// of the two lock dictionaries it was stored in.
        /// </summary>
        public class LockedResourcesInfo
        {
            public string FileId { get; set; }
            public string ComponentId { get; set; }
            public string StreamId { get; set; }
            public string ContributorId { get; set; }
            public string FileName { get; set; }
            public string ComponentName { get; set; }
            public string StreamName { get; set; }
            public string ContributorName { get; set; }

            public bool IsUserLock { get; set; }
        }

        public class LockedResourcesInfoKey
        {
            public string FileId { get; set; }
            public string ComponentId { get; set; }
            public string StreamId { get; set; }

            public LockedResourcesInfoKey(string fileId, string componentId, string streamId)
            {
                FileId = fileId;
                ComponentId = componentId;
                StreamId = streamId;
            }

            /// <summary>
            /// Value equality over the three ids using ordinal string comparison, so
            /// AllLockedResourcesKeys merges separate key objects that name the same file,
            /// component and stream.
            /// </summary>
            public override bool Equals(object obj)
            {
                LockedResourcesInfoKey other = obj as LockedResourcesInfoKey;
                if (other == null)
                {
                    return false;
                }
                return string.Equals(other.FileId, FileId) && string.Equals(other.ComponentId, ComponentId) && string.Equals(other.StreamId, StreamId);
            }

            /// <summary>
            /// Combines the three id hashes with the 17/31 scheme, and a null id adds 0; overflow
            /// wraps because C# arithmetic is unchecked by default. With all three ids null:
            /// 17*31=527, 527*31=16337, 16337*31=506447.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 17;
                hash = hash * 31 + (FileId == null ? 0 : FileId.GetHashCode());
                hash = hash * 31 + (ComponentId == null ? 0 : ComponentId.GetHashCode());
                hash = hash * 31 + (StreamId == null ? 0 : StreamId.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Counts of distinct locked file ids in one component, as returned by
        /// GetLockInfoForComponent.
        /// </summary>
        public class ComponentLockInfo
        {
            public ComponentLockInfo(int userLockscount, int teamLocksCount)
            {
                UserLocksCount = userLockscount;
                TeamLocksCount = teamLocksCount;
            }

            public int UserLocksCount { get; set; }

            public int TeamLocksCount { get; set; }
        }
        /// <summary>
        /// Created eagerly; the private constructor keeps this the only instance, and Update
        /// changes its state for every caller of Instance.
        /// </summary>
        private static LockedResourcesCache instance = new LockedResourcesCache();

        public static LockedResourcesCache Instance
        {
            get
            {
                return instance;
            }
        }

        private LockedResourcesCache()
        {

        }

        /// <summary>
        /// The last DTO passed to Update; every derived table is rebuilt from it on each Update,
        /// and a null DTO leaves them all empty.
        /// </summary>
        private LockedResourcesDTO rawCache = null;

        //  key: fileId + componentId + streamId, value: LockedResourcesInfo
        // dictionaries with files locked in the context of user locks
        public Dictionary<string, LockedResourcesInfo> UserLocksDictionary = new Dictionary<string, LockedResourcesInfo>();
        // dictionaries with files locked in the context of team locks
        public Dictionary<string, LockedResourcesInfo> TeamLocksDictionary = new Dictionary<string, LockedResourcesInfo>();

        // key: ComponentItemId, value: a hashset with all the FileIds
        private Dictionary<string, HashSet<string>> userLocksUnderComponentId2FileIds = new Dictionary<string, HashSet<string>>();
        private Dictionary<string, HashSet<string>> teamLocksUnderComponentId2FileIds = new Dictionary<string, HashSet<string>>();

        // key: ContributorItemId, value: ContributorName
        private Dictionary<string, string> contributorId2Name = new Dictionary<string, string>();

        // key: fileFullPathNormalized, value: LockedResourcesInfoKey
        private Dictionary<string, LockedResourcesInfoKey> fullPath2Key = new Dictionary<string, LockedResourcesInfoKey>();

        // key: FileItemId, value: FileName
        public Dictionary<string, string> FileNameDictionary = new Dictionary<string, string>();

        // Hashset with all the LockedResourcesInfoKeys
        public HashSet<LockedResourcesInfoKey> AllLockedResourcesKeys = new HashSet<LockedResourcesInfoKey>();

        /// <summary>
        /// The normal path reports all nine units: 1 at the start, 1 after owners, 2 after
        /// shareables, 2 after user locks, 2 after team locks and 1 in the finally block. That
        /// block also calls Done when an exception escapes.
        /// </summary>
        public void Update (LockedResourcesDTO newCache, IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.LockedResources_UpdateOperationProgress, 9);
            monitor.Worked(1);
            try
            {
                // Copy the new cache
                rawCache = newCache;

                // Clear the cache and build it again from the raw DTO received from server:
                UserLocksDictionary = new Dictionary<string, LockedResourcesInfo>();
                // The code creates new instances instead of calling Clear, so a dictionary
                // reference a caller took from the public fields before this call keeps its old
                // contents.
                TeamLocksDictionary = new Dictionary<string, LockedResourcesInfo>();
                FileNameDictionary = new Dictionary<string, string>();

                userLocksUnderComponentId2FileIds = new Dictionary<string, HashSet<string>>();
                teamLocksUnderComponentId2FileIds = new Dictionary<string, HashSet<string>>();
                contributorId2Name = new Dictionary<string, string>();
                fullPath2Key = new Dictionary<string, LockedResourcesInfoKey>();
                AllLockedResourcesKeys = new HashSet<LockedResourcesInfoKey>();

                if (rawCache == null)
                {
                    monitor.Worked(5);
                    return;
                }

                // Get the contributor names:
                if (rawCache.Owners != null)
                {
                    foreach (ContributorNameDTO contributor in rawCache.Owners)
                    {
                        // Only the first name seen for a contributor id is kept; later duplicates
                        // in Owners are skipped.
                        if (!contributorId2Name.TryGetValue(contributor.ContributorItemId, out string name))
                        {
                            name = contributor.Name;
                            contributorId2Name[contributor.ContributorItemId] = name;
                        }
                    }
                }
                monitor.Worked(1);
                // We will need to add all locked shareables anyway, as this information is not
                // strongly related (only to TeamLocks and UserLocks), being organized by file id
                if (rawCache.LockedShareables != null)
                {
                    foreach (LockedShareableDTO shareableDTO in rawCache.LockedShareables)
                    {
                        if (shareableDTO.LockedShareable != null)
                        {
                            // file name
                            if (!FileNameDictionary.TryGetValue(shareableDTO.VersionableItemId, out string fileName))
                            {
                                // The file name is the last segment of the relative path, so
                                // Segments must not be empty; for segments ["comp", "src", "A.cs"]
                                // it is "A.cs". The first name seen for a versionable id wins.
                                fileName = shareableDTO.LockedShareable.RelativePath.Segments[shareableDTO.LockedShareable.RelativePath.Segments.Length - 1];
                                FileNameDictionary[shareableDTO.VersionableItemId] = fileName;
                            }
                            string fullPathNormalized = GetNormalizedFullPath(shareableDTO.LockedShareable);
                            // When two shareables normalize to the same path, the first key stays
                            // mapped to that path.
                            if (!fullPath2Key.TryGetValue(fullPathNormalized, out LockedResourcesInfoKey key))
                            {
                                key = new LockedResourcesInfoKey(shareableDTO.VersionableItemId, shareableDTO.ComponentItemId, shareableDTO.StreamItemId);
                                fullPath2Key[fullPathNormalized] = key;
                            }
                            // Duplicate id triples collapse here through the key's value equality.
                            AllLockedResourcesKeys.Add(key);
                        }
                    }
                }

                monitor.Worked(2);
                // User Locks:
                if (rawCache.UserLocks != null)
                {
                    ExtractInfoFromStreamLockReportDTO(rawCache.UserLocks, true);
                }
                monitor.Worked(2);
                // Team Locks:
                if (rawCache.TeamLocks != null)
                {
                    ExtractInfoFromStreamLockReportDTO(rawCache.TeamLocks, false);
                }
                monitor.Worked(2);
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        private void ExtractInfoFromStreamLockReportDTO(StreamLockReportDTO[] streamLocks, bool isUserLock)
        {
            foreach (StreamLockReportDTO streamLock in streamLocks)
            {
                string streamId = streamLock.StreamItemId;
                string streamName = streamLock.StreamName;
                if (streamLock.ComponentLockReports != null)
                {

                    foreach (ComponentLockReportDTO componentLock in streamLock.ComponentLockReports)
                    {
                        string componentId = componentLock.ComponentItemId;

                        if (componentLock.VersionableLocks != null)
                        {
                            foreach (VersionableLockDTO versionableLockDTO in componentLock.VersionableLocks)
                            {
                                string fileId = versionableLockDTO.VersionableItemId;
                                string contributorId = versionableLockDTO.ContributorItemId;

                                // A contributor missing from Owners gets the localized
                                // unknown-name placeholder instead of causing a failure.
                                if (!contributorId2Name.TryGetValue(contributorId, out string contributorName))
                                {
                                    contributorName = FilesystemClientResources.LockInfoContributorName_Unknown;
                                }

                                LockedResourcesInfo info = new LockedResourcesInfo();

                                info.FileId = fileId;
                                info.ComponentId = componentId;
                                info.StreamId = streamId;
                                info.ContributorId = contributorId;
                                info.FileName = GetFileName(fileId);
                                // Component names come from SyncCache, not from the lock report.
                                info.ComponentName = SyncCache.Instance.GetComponentName(componentId);
                                info.StreamName = streamName;
                                info.ContributorName = contributorName;

                                if (isUserLock)
                                {
                                    info.IsUserLock = true;
                                    // The key is plain concatenation, so "f1"+"c1"+"s1" gives
                                    // "f1c1s1". Dictionary.Add throws ArgumentException if the
                                    // same key appears twice in one report, and the team branch
                                    // below behaves the same way.
                                    UserLocksDictionary.Add(fileId + componentId + streamId, info);
                                    AddIntoComponentId2FileIds(userLocksUnderComponentId2FileIds, componentId, fileId);
                                }
                                else
                                {
                                    info.IsUserLock = false;
                                    TeamLocksDictionary.Add(fileId + componentId + streamId, info);
                                    AddIntoComponentId2FileIds(teamLocksUnderComponentId2FileIds, componentId, fileId);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string GetLockDecoration(string fullFilePath)
        {
            // The incoming path is brought into the same form as keys built by
            // GetNormalizedFullPath. On Windows, "C:/WS/Comp/A.cs" becomes "c:\ws\comp\a.cs". A
            // path with no entry yields null.
            string fullPathNormalized = GetNormalizedPath(fullFilePath);
            if (fullPath2Key.TryGetValue(fullPathNormalized, out LockedResourcesInfoKey key))
            {
                return GetLockDecoration(key.FileId, key.ComponentId, key.StreamId);
            }
            return null;
        }

        public string GetLockDecoration(string fileId, string componentId, string streamId)
        {
            LockedResourcesInfo lockInfo = GetLockInfo(fileId, componentId, streamId);
            return GetLockDecoration(lockInfo);
        }

        /// <summary>
        /// A user lock shows the generic user label in place of a contributor name, and a team lock
        /// shows the owning contributor's name. Both are formatted together with the stream name
        /// into LockedFileDecorator. Null info gives null.
        /// </summary>
        public string GetLockDecoration(LockedResourcesInfo lockInfo)
        {
            if (lockInfo != null)
            {
                if (lockInfo.IsUserLock)
                {
                    return string.Format(FilesystemClientResources.LockedFileDecorator, FilesystemClientResources.LockInfoContributorName_User, lockInfo.StreamName);
                }
                else
                {
                    return string.Format(FilesystemClientResources.LockedFileDecorator, lockInfo.ContributorName, lockInfo.StreamName);
                }
            }
            return null;
        }

        public LockedResourcesInfo GetLockInfo(string fullFilePath)
        {
            string fullPathNormalized = GetNormalizedPath(fullFilePath);
            if (fullPath2Key.TryGetValue(fullPathNormalized, out LockedResourcesInfoKey key))
            {
                return GetLockInfo(key.FileId, key.ComponentId, key.StreamId);
            }
            return null;
        }

        public LockedResourcesInfo GetLockInfo(LockedResourcesInfoKey key)
        {
            return GetLockInfo(key.FileId, key.ComponentId, key.StreamId);
        }

        /// <summary>
        /// The user table is checked first, so when the same triple is in both tables the user lock
        /// entry is returned; null means neither table has it.
        /// </summary>
        public LockedResourcesInfo GetLockInfo(string fileId, string componentId, string streamId)
        {
            UserLocksDictionary.TryGetValue(fileId + componentId + streamId, out LockedResourcesInfo lockInfo);
            if (lockInfo == null)
            {
                TeamLocksDictionary.TryGetValue(fileId + componentId + streamId, out lockInfo);
            }
            return lockInfo;
        }

        /// <summary>
        /// Takes the raw concatenated file, component and stream id string used by Update, not a
        /// LockedResourcesInfoKey.
        /// </summary>
        public LockedResourcesInfo GetTeamLockInfo(string key)
        {
            TeamLocksDictionary.TryGetValue(key, out LockedResourcesInfo lockInfo);
            return lockInfo;
        }

        /// <summary>
        /// found tells the caller whether the returned name is real or the unknown placeholder.
        /// </summary>
        public string GetContributorName(string contributorId, out bool found)
        {
            found = contributorId2Name.TryGetValue(contributorId, out string contributorName);
            if (!found)
            {
                contributorName = FilesystemClientResources.LockInfoContributorName_Unknown;
            }
            return contributorName;
        }

        /// <summary>
        /// Returns null for an id that no locked shareable supplied during the last Update.
        /// </summary>
        public string GetFileName(string fileId)
        {
            FileNameDictionary.TryGetValue(fileId, out string fileName);
            return fileName;
        }

        /// <summary>
        /// A new set already holds fileId, so the Add below changes nothing in that case; each set
        /// holds each file id once per component.
        /// </summary>
        private static void AddIntoComponentId2FileIds(Dictionary<string, HashSet<string>> dictionary, string componentId, string fileId)
        {
            if (!dictionary.TryGetValue(componentId, out HashSet<string> fileIds))
            {
                fileIds = new HashSet<string>() { fileId };
                dictionary[componentId] = fileIds;
            }
            fileIds.Add(fileId);
        }

        /// <summary>
        /// Joins the sandbox path with the relative segments, using the platform separator, and
        /// lower-cases the result. On Windows, sandbox "C:/WS" with segments ["Comp", "A.cs"] gives
        /// "c:\ws\comp\a.cs". Only the sandbox part has its separators unified; the segments are
        /// joined as given.
        /// </summary>
        private static string GetNormalizedFullPath(com.ibm.team.filesystem.rest.client.core.ShareableDTO shareableDTO)
        {
            string fullSourcePath = shareableDTO.SandboxPath;
            fullSourcePath = fullSourcePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            // create the full path by joining the component path with the full module path
            string relativeSourceFilePath = string.Join(Path.DirectorySeparatorChar.ToString(), shareableDTO.RelativePath.Segments);
            return Path.Combine(fullSourcePath, relativeSourceFilePath).ToLowerInvariant();
        }

        private static string GetNormalizedPath(string path)
        {
            return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).ToLowerInvariant();
        }

        /// <summary>
        /// Counts distinct file ids per component across all streams, so a file locked in two
        /// streams of one component counts once. A component with no entry reports 0.
        /// </summary>
        public ComponentLockInfo GetLockInfoForComponent(string componentId)
        {
            userLocksUnderComponentId2FileIds.TryGetValue(componentId, out HashSet<string> userFileIds);
            teamLocksUnderComponentId2FileIds.TryGetValue(componentId, out HashSet<string> teamFileIds);

            int userLockscount = userFileIds == null || userFileIds.Count == 0 ? 0 : userFileIds.Count;
            int teamLocksCount = teamFileIds == null || teamFileIds.Count == 0 ? 0 : teamFileIds.Count;

            return new ComponentLockInfo(userLockscount, teamLocksCount);
        }
    }
}
