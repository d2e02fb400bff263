/*
 * Decides whether to act on a set of stream locks, either from a remembered choice or by asking in
 * a LocksHeldDialog. On a yes answer it flattens the nested stream, component and versionable lock
 * reports into LockWrapper objects. The remembered choice lives in the caller's action string,
 * which PromptForLocks reads and may update. GetRepoURL maps each stream to its repository URL
 * through LockUnlockUtility.
 */
using com.ibm.team.filesystem.common.wrappers;
namespace com.ibm.team.scm.ui.util
{
    using System.Collections.Generic;
    using System.Windows;
    using com.ibm.team.filesystem.rest.client.locks;
    using com.ibm.team.scm.ui.dialogs;

    public class AutoLockUtil
    {
        /// <summary>
        /// action holds "hold", "release" or anything else, and only other values show the dialog.
        /// Yes means act on the locks: for toRelease true, "release" gives Yes and "hold" gives No,
        /// and for toRelease false it is the reverse. Returns the lock list on Yes and null
        /// otherwise.
        /// </summary>
        public static List<LockWrapper> PromptForLocks(DependencyObject parent, StreamLockReportDTO[] locks,
            bool toRelease, string message, ref string action)
        {
            MessageBoxResult answer;

            switch (action)
            {
                case "hold":
                    answer = toRelease ? MessageBoxResult.No : MessageBoxResult.Yes;
                    break;
                case "release":
                    answer = toRelease ? MessageBoxResult.Yes : MessageBoxResult.No;
                    break;
                default:
                    LocksHeldDialog dialog = new LocksHeldDialog(parent, locks, toRelease, message);
                    answer = dialog.ShowLocksHeldDialog();

                    // If the 'Remember my decision' control is checked, 
                    // store the decision in the action
                    if (dialog.Remember)
                    {
                        // Only Yes and No are stored; any other dialog result leaves action
                        // unchanged, so the dialog shows again next time.
                        if (answer == MessageBoxResult.Yes)
                        {
                            action = toRelease ? "release" : "hold";
                        }
                        else if (answer == MessageBoxResult.No)
                        {
                            action = toRelease ? "hold" : "release";
                        }
                    }

                    break;
            }

            if (answer == MessageBoxResult.Yes)
            {
                List<LockWrapper> combinedLocks =
                    new List<LockWrapper>(locks.Length);
                foreach (StreamLockReportDTO lockReport in locks)
                {
                    string streamItemId = lockReport.StreamItemId;
                    // Reports without component lock reports, or whose stream has no known
                    // repository URL, add nothing, so the list can be empty even on Yes.
                    if (lockReport.ComponentLockReports != null)
                    {

                        string repositoryURL = GetRepoURL(streamItemId);
                        if (!string.IsNullOrEmpty(repositoryURL))
                        {
                            foreach (ComponentLockReportDTO componentLockRpt in lockReport.ComponentLockReports)
                            {
                                string componentItemId = componentLockRpt.ComponentItemId;

                                if (componentLockRpt.VersionableLocks != null)
                                {
                                    foreach (VersionableLockDTO lockDTO in componentLockRpt.VersionableLocks)
                                    {
                                        string lockId = lockDTO.VersionableItemId;
                                        // Adds one wrapper per versionable lock, carrying the
                                        // stream, component and contributor IDs; the third
                                        // argument is always null here.
                                        combinedLocks.Add(new LockWrapper(repositoryURL, lockId,
                                            null, componentItemId, streamItemId, lockDTO.ContributorItemId));
                                    }
                                }
                            }
                        }
                    }
                }

                return combinedLocks;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the map is missing or has no entry for the stream.
        /// </summary>
        private static string GetRepoURL(string streamItemId)
        {
            IDictionary<string, string> streamId2RepositoryURL = LockUnlockUtility.GetStreamId2RepositoryURL();
            string repositoryURL = null;
            if (streamId2RepositoryURL != null)
            {
                streamId2RepositoryURL.TryGetValue(streamItemId, out repositoryURL);
            }

            return repositoryURL;
        }
    }
}
