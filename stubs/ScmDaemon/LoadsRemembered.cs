// Stand-in daemon: where each workspace is loaded (sandbox and host), kept in the store that every
// daemon reads, so ValidateLoadCFA names a sandbox loading the workspace after that sandbox's daemon
// has ended (the client ends it whenever another sandbox becomes current). A sandbox's entries
// follow its shares after each load, share, unload and deactivation. Written from the client's
// callers only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class SandboxLoad
        {
            public string RepositoryUrl, WorkspaceId, Sandbox, Host;
        }

        // The store's entries of these sandboxes of this host made again from the workspaces each shares.
        static void RememberLoads(IEnumerable<string> sandboxes)
        {
            var now = sandboxes.Distinct().ToDictionary(x => x, x => !File.Exists(SandboxFile(x)) ? new List<SandboxLoad>() : ReadSandbox(x).Components
                .Select(l => Tuple.Create(l.RepositoryUrl, l.WorkspaceId)).Distinct()
                .Select(l => new SandboxLoad { RepositoryUrl = l.Item1, WorkspaceId = l.Item2, Sandbox = x, Host = Environment.MachineName }).ToList());
            UpdateStore(s =>
            {
                s.Loads.RemoveAll(x => x.Host == Environment.MachineName && now.ContainsKey(x.Sandbox));
                s.Loads.AddRange(now.Values.SelectMany(x => x));
            });
        }

        // The loads of the workspace in other sandboxes than this one of this host.
        static IEnumerable<SandboxLoad> LoadsElsewhere(Store s, Workspace w, string sandbox)
        {
            return s.Loads.Where(x => x.RepositoryUrl == w.RepositoryUrl && x.WorkspaceId == w.ItemId && !(x.Sandbox == sandbox && x.Host == Environment.MachineName));
        }
    }
}
