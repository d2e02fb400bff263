// Part of the stand-in SCM services (ScmServices): the stand-ins' own lock requests, which the
// stand-in daemon sends when the client locks, unlocks or transfers locks (the client has no
// request that changes a lock on the server): Lock (on the service "StandInDaemonStore": the
// caller takes the lock on a versionable of a component in a stream, where none is held), Unlock
// (the lock there is given up) and TransferLocks (RichService: the locks kept on a versionable of
// a component in a stream, held by the named contributor, go to the target contributor).
using System.Collections.Specialized;

namespace Stubs
{
    public partial class ScmServices
    {
        private void RegisterLockTransfer()
        {
            server.RegisterService(DaemonStoreService, "Lock", call =>
            {
                NameValueCollection p = call.Parameters;
                lock (stateLock)
                {
                    if (!locks.Exists(l => LockOn(l, p)))
                    {
                        locks.Add(new StoredLock { StreamId = p["streamItemId"], ComponentId = p["componentItemId"], VersionableId = p["versionableItemId"],
                            ContributorId = (string)server.ContributorObject(call.UserId)["itemId"] });
                    }
                }
                return ServiceAnswer.Null();
            });
            server.RegisterService(DaemonStoreService, "Unlock", call =>
            {
                lock (stateLock)
                {
                    locks.RemoveAll(l => LockOn(l, call.Parameters));
                }
                return ServiceAnswer.Null();
            });
            server.RegisterService(RichService, "TransferLocks", call =>
            {
                NameValueCollection p = call.Parameters;
                lock (stateLock)
                {
                    foreach (StoredLock held in locks.FindAll(l => LockOn(l, p) && l.ContributorId == p["contributorItemId"]))
                    {
                        held.ContributorId = p["targetContributorItemId"];
                    }
                }
                return ServiceAnswer.Null();
            });
        }

        /// <summary>Whether the lock is on the versionable of the component in the stream the request names.</summary>
        private static bool LockOn(StoredLock held, NameValueCollection p)
        {
            return held.StreamId == p["streamItemId"] && held.ComponentId == p["componentItemId"] && held.VersionableId == p["versionableItemId"];
        }
    }
}
