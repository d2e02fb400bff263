// Part of the stand-in SCM services (ScmServices): the stand-ins' own request TransferLocks
// (RichService), which the stand-in daemon sends when the client transfers locks (the client has
// no request that changes a lock's holder on the server): the locks kept on a versionable of a
// component in a stream, held by the named contributor, go to the target contributor.
namespace Stubs
{
    public partial class ScmServices
    {
        private void RegisterLockTransfer()
        {
            server.RegisterService(RichService, "TransferLocks", call =>
            {
                System.Collections.Specialized.NameValueCollection p = call.Parameters;
                lock (stateLock)
                {
                    foreach (StoredLock held in locks.FindAll(l => l.StreamId == p["streamItemId"] && l.ComponentId == p["componentItemId"]
                        && l.VersionableId == p["versionableItemId"] && l.ContributorId == p["contributorItemId"]))
                    {
                        held.ContributorId = p["targetContributorItemId"];
                    }
                }
                return ServiceAnswer.Null();
            });
        }
    }
}
