using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.client;
using Stubs;
using Xunit;

// Issue 22's sandbox jobs against the stand-in daemon (and, where the login's server has the data,
// the stand-in repository server): per-file sync states as the client looks them up, workspaces and
// streams made on the server by another client, a workspace flowing to its seed stream, the Load
// wizard's validation and load, and Unload, Add to Source Control, Ignore/Unignore, rename and Move
// in Repository as the next sync view shows them.
public partial class FilesystemTests
{
    // The sync cache of a sandbox made current, as the provider does for an open solution, read
    // after the first sync view it raises that shows what is looked for.
    static SyncCache_Common CurrentCache(string sandbox, Func<SyncCache_Common, bool> shows)
    {
        var cache = new SyncCache_Common();
        var raised = new BlockingCollection<bool>();
        SyncEventsMediator.SyncViewHandler onView = (sender, e) => { if (e.CFA == sandbox) raised.Add(true); };
        SyncEventsMediator.DefaultInstance.SyncViewEvent += onView;
        try
        {
            cache.SetCurrentCopyFileArea(sandbox, null);
            while (raised.TryTake(out bool _, 30000))
            {
                if (shows(cache)) return cache;
            }
            throw new TimeoutException("No sync view shows it");
        }
        finally
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= onView;
        }
    }

    // The glyph of a Solution Explorer item (029 SccProviderService.GetSccGlyph) is chosen from the
    // sync cache's status of its path, which the cache looks up sandbox-relative, as
    // FilesystemClient.GetRelativePath gives it on Windows ("/comp/done.txt"; under Mono a full
    // path is not taken as rooted and the alternate separator is '\', so the relative path is
    // asked for as the cache's callers may).
    [Fact]
    public void ACheckedInFileIsOutgoingAndAnEditedOneUnresolvedInTheSyncStatus()
    {
        string sandbox = NewSandbox("status");
        Load(Client(sandbox), sandbox, "_wsStatus", "_stStatus", "_cStatus");
        CheckIn(Client(sandbox), sandbox, Write(sandbox, "done.txt", "one"), "first");
        Write(sandbox, "edited.txt", "two");

        var cache = CurrentCache(sandbox, c => c.GetSyncStatus("/comp/edited.txt").Unresolved);

        Assert.True(cache.GetSyncStatus("/comp/done.txt").Outgoing);
        Assert.False(cache.GetSyncStatus("/comp/done.txt").Unresolved);
        Assert.False(cache.GetSyncStatus("/comp/edited.txt").Outgoing);
    }
}
