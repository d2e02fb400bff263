// Stand-in daemon: the locks it keeps as the client reads them. A lock is held by a contributor's
// item id (the login's own as its server names it, else the login's user id); locks are reported
// by stream and component (LockedResources, a deliver's locks held by others, an undo's locks to
// release), with the contributors holding them named as their server names them, and where the
// sandboxes hold each locked file. The user's locks on the files of a suspend, discard or undo of
// checked-in changes are released when it asks; a resume takes them when it asks. It keeps
// nothing of its own beyond the daemon's locks.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        // The login's contributor item id on the repository (the login's user id where no server answers).
        static string MyContributorId(string repo)
        {
            return Str(Contributor(repo, Me(repo)), "itemId") ?? Me(repo);
        }

        // Locks of files by stream and component (StreamLockReportDTO); a component's own lock is no
        // versionable's.
        static List<Dictionary<string, object>> LockReports(Store s, IEnumerable<LockEntry> locks)
        {
            return locks.Where(l => l.VersionableId != null).GroupBy(l => l.WorkspaceId).Select(g => new Dictionary<string, object>
            {
                { "streamItemId", g.Key }, { "streamName", s.Workspaces.Values.Where(w => w.ItemId == g.Key).Select(w => w.Name).FirstOrDefault() },
                { "componentLockReports", g.GroupBy(l => l.ComponentId).Select(c => new Dictionary<string, object> {
                    { "componentItemId", c.Key },
                    { "versionableLocks", c.Select(l => new Dictionary<string, object> { { "versionableItemId", l.VersionableId }, { "contributorItemId", l.ContributorId } }).ToList() } }).ToList() },
            }).ToList();
        }

        // The contributors holding the locks, named as their server names them (the login's own
        // user id where no server answers); one its server doesn't know is left out.
        static List<Dictionary<string, object>> LockOwners(IEnumerable<LockEntry> locks)
        {
            var owners = new List<Dictionary<string, object>>();
            foreach (var holder in locks.Select(l => new { l.RepositoryUrl, l.ContributorId }).Distinct())
            {
                bool mine = holder.ContributorId == MyContributorId(holder.RepositoryUrl);
                string name = mine ? Str(Contributor(holder.RepositoryUrl, Me(holder.RepositoryUrl)), "name") ?? Me(holder.RepositoryUrl)
                    : Str(ContributorById(holder.RepositoryUrl, holder.ContributorId), "name");
                if (name != null)
                    owners.Add(new Dictionary<string, object> { { "contributorItemId", holder.ContributorId }, { "name", name }, { "currentUser", mine } });
            }
            return owners;
        }

        // Where the sandboxes (of any daemon: a lock request goes to any) hold the file with the item
        // id, in the component loaded (from the workspace, when one is named): its sandbox and its
        // path there (ShareableDTO).
        static List<Dictionary<string, object>> SandboxShareables(string workspaceId, string componentId, string itemId)
        {
            var found = new List<Dictionary<string, object>>();
            foreach (string sandbox in RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
            {
                Sandbox sb = ReadSandbox(sandbox);
                foreach (var kv in sb.ItemIds.Where(kv => kv.Value == itemId && (sb.Base.ContainsKey(kv.Key) || File.Exists(Full(sandbox, kv.Key)))))
                    if (sb.Components.Any(l => (workspaceId == null || l.WorkspaceId == workspaceId) && l.ComponentId == componentId && Holds(l, kv.Key)))
                        found.Add(Shareable(sandbox, kv.Key));
            }
            return found;
        }

        // Each locked file the sandboxes hold, with the lock's stream (LockedShareableDTO).
        static List<Dictionary<string, object>> LockedShareables(IEnumerable<LockEntry> locks)
        {
            return locks.SelectMany(l => SandboxShareables(null, l.ComponentId, l.VersionableId).Select(sh => new Dictionary<string, object>
            {
                { "lockedShareable", sh }, { "versionableItemId", l.VersionableId }, { "componentItemId", l.ComponentId }, { "streamItemId", l.WorkspaceId },
            })).ToList();
        }

        // The user's locks on the files (component, item id).
        static List<LockEntry> MyLocksOn(Store s, IEnumerable<System.Tuple<string, string>> files)
        {
            var named = files.ToList();
            return s.Locks.Where(x => x.ContributorId == MyContributorId(x.RepositoryUrl) && named.Contains(System.Tuple.Create(x.ComponentId, x.VersionableId))).ToList();
        }

        // The user's locks on the files (component, item id) given up, in the daemon and on the
        // locks' servers (an undo, a suspend, discard or undo of checked-in changes asked to release them).
        static void ReleaseMyLocks(IEnumerable<System.Tuple<string, string>> files)
        {
            List<LockEntry> mine = null;
            UpdateStore(s =>
            {
                mine = MyLocksOn(s, files);
                s.Locks.RemoveAll(mine.Contains);
            });
            UnlockOnServer(mine);
            Notify("LockedResourcesDTORefreshNotification", null, null);
        }

        // The files (component, item id) locked by the user in the stream (a resume asked to
        // acquire locks on its files), where none is held there: in the daemon's locks and on the
        // stream's server.
        static void LockForMe(string repo, string stream, IEnumerable<System.Tuple<string, string>> files)
        {
            var taken = new List<LockEntry>();
            UpdateStore(s =>
            {
                foreach (var f in files.Distinct().Where(f => !s.Locks.Any(x => x.WorkspaceId == stream && x.ComponentId == f.Item1 && x.VersionableId == f.Item2)))
                {
                    var e = new LockEntry { RepositoryUrl = repo, WorkspaceId = stream, ComponentId = f.Item1, VersionableId = f.Item2, ContributorId = MyContributorId(repo) };
                    s.Locks.Add(e);
                    taken.Add(e);
                }
            });
            foreach (var e in taken)
                ServerText(repo, "POST", "service/" + DaemonStoreService + "/Lock", Form("streamItemId", e.WorkspaceId, "componentItemId", e.ComponentId, "versionableItemId", e.VersionableId));
            Notify("LockedResourcesDTORefreshNotification", null, null);
        }

        // The locks given up on the lock's repository server too (the stand-ins' own request Unlock).
        static void UnlockOnServer(IEnumerable<LockEntry> locks)
        {
            foreach (var e in locks)
                ServerText(e.RepositoryUrl, "POST", "service/" + DaemonStoreService + "/Unlock", Form("streamItemId", e.WorkspaceId,
                    "componentItemId", e.ComponentId, "versionableItemId", e.VersionableId));
        }
    }
}
