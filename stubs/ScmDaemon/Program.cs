// Stand-in for the local filesystem daemon: the `scm` tool that FilesystemDaemon starts
// as `scm [-nl <lang>] daemon start ["<sandbox>"] -c <ms> -i <ms>`. Written from the callers in
// com.ibm.team.filesystem.service and com.ibm.team.filesystem.client only. It prints "Port: N" and
// "Key: HEX" on stdout, listens on 127.0.0.1 on a port chosen at start, refuses any request
// without the right X-Secret-Key header, and answers /service/<name>/<method> from the state it
// keeps on disk:
//  - per sandbox: <sandbox>/.jazz5/stub-daemon-state.json (loaded components, the base content of
//    each loaded file, the current change set);
//  - shared by all daemons: <daemon directory>/repository/store.json (workspaces and streams: their
//    names, read scope and what it defers to, lock patterns, components, flow targets (with the components each flows) and load subfolder; change sets with their
//    repository, creation time, time of their last change and the work items linked to them; locks; code reviews per work item (Reviews.cs); the ids it gives repositories no server answers for), where the daemon directory is the one DaemonUtils reads
//    (SCM_CONFIG_DIRECTORY, else %LOCALAPPDATA%/jazz-scm/daemons, else ~/.jazz-scm/daemons).
// A login's repository server, where one answers at its URL, is logged in to with the login's user
// id and password: the repository id is read there, and the workspaces and streams created and the
// components added or removed through the daemon are created and changed there too.
// It also registers itself there as DaemonUtils expects (<dir>/<id>/sandboxes, location, alivelock,
// lock).
// Notifications (refresh keys, request progress) are kept in a queue that /notifications hands out.
// A work item associated with a change set through it is linked on the repository server the
// request names too (a session of the login it was given; the work item save request with an
// addLink command of the link type "changeSetWorkItems", chosen here), and the store keeps the
// work item's number and label as that server gives them, for the sync view. Baselines (by item
// id, or of a component) are read from that server with the client's baseline query.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace ScmDaemon
{
    public static partial class Program
    {
        /// <summary>
        /// Runs as a loopback HTTP service. Main checks the command line and exits when a
        /// registered daemon for the same sandbox still accepts a connection; otherwise it makes a
        /// random 16-byte key, listens on a port the OS picks (also on the IPv6 loopback where that
        /// port can be bound), registers itself, prints the port and key, and blocks until Shutdown
        /// sets the event. Each accepted connection is served on a pool thread: one request is
        /// read, its X-Secret-Key is compared, and each /service call runs through Dispatch under
        /// stateLock, one at a time, with Reply wrapping the result. The shared store and each
        /// sandbox's state are read and rewritten through WithFile, which holds an OS byte-range
        /// lock on the file and retries while another daemon holds it.
        /// </summary>
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        static string key;
        static int port;
        static string daemonDir;
        static readonly List<string> sandboxes = new List<string>();
        static readonly ManualResetEvent shutdown = new ManualResetEvent(false);
        static readonly object stateLock = new object();
        static readonly List<Dictionary<string, object>> notifications = new List<Dictionary<string, object>>();
        static int notificationSeq;
        // Requests are served on pool threads side by side, so the login maps are concurrent ones.
        static readonly ConcurrentDictionary<string, string> logins = new ConcurrentDictionary<string, string>();
        static readonly ConcurrentDictionary<string, string> passwords = new ConcurrentDictionary<string, string>();
        static readonly ConcurrentDictionary<string, CookieContainer> serverSessions = new ConcurrentDictionary<string, CookieContainer>();
        static readonly ConcurrentDictionary<string, string> serverIds = new ConcurrentDictionary<string, string>();
        static int syncViewSeq;

        // Whether the client last asked the daemon to listen to its sandboxes (it reads local
        // changes from disk at each request either way).
        public static bool SandboxListening { get; private set; }

        public static int Main(string[] args)
        {
            // Only `daemon start` is accepted here; the scm tool this stands in for has many other
            // subcommands, and each of them gets this usage line and exit code 1 from the stub.
            int d = Array.IndexOf(args, "daemon");
            if (d < 0 || d + 1 >= args.Length || args[d + 1] != "start")
            {
                Console.Error.WriteLine("usage: scm [-nl <lang>] daemon start [<sandbox>] -c <ms> -i <ms>");
                return 1;
            }
            if (d + 2 < args.Length && !args[d + 2].StartsWith("-"))
            {
                sandboxes.Add(Normalize(args[d + 2]));
            }
            daemonDir = DaemonDirectory();
            if (sandboxes.Count == 1 && ReportRunningDaemon(sandboxes[0]))
            {
                return 0;
            }
            byte[] keyBytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(keyBytes);
            key = string.Concat(keyBytes.Select(b => b.ToString("X2")));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener listener6 = null;
            try { listener6 = new TcpListener(IPAddress.IPv6Loopback, port); listener6.Start(); } catch (Exception) { listener6 = null; }

            FileStream alive = Register(keyBytes);

            Console.Out.WriteLine("Port: " + port);
            Console.Out.WriteLine("Key: " + key);
            Console.Out.Flush();

            StartAccepting(listener);
            if (listener6 != null) StartAccepting(listener6);
            shutdown.WaitOne();
            Thread.Sleep(200);
            alive?.Dispose();
            try { Directory.Delete(Path.Combine(daemonDir, "daemon-" + System.Diagnostics.Process.GetCurrentProcess().Id), true); } catch (Exception) { }
            return 0;
        }

        static string Normalize(string path)
        {
            return Path.GetFullPath(path.Trim('"')).TrimEnd('/', '\\');
        }

        static string DaemonDirectory()
        {
            string dir = Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY");
            if (string.IsNullOrEmpty(dir))
            {
                string local = Environment.GetEnvironmentVariable("LOCALAPPDATA");
                dir = !string.IsNullOrEmpty(local) ? Path.Combine(local, "jazz-scm", "daemons")
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jazz-scm", "daemons");
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A daemon registered for the sandbox that still answers on its port is not started
        // again: its port and key go to stderr as "  <port> <KEY> : <sandbox>".
        static bool ReportRunningDaemon(string sandbox)
        {
            foreach (string dir in Directory.GetDirectories(daemonDir, "daemon-*"))
            {
                try
                {
                    string list = Path.Combine(dir, "sandboxes"), location = Path.Combine(dir, "location");
                    if (!File.Exists(list) || !File.Exists(location)) continue;
                    if (!File.ReadAllLines(list).Any(l => string.Equals(Normalize(l), sandbox, StringComparison.OrdinalIgnoreCase))) continue;
                    byte[] loc = File.ReadAllBytes(location);
                    if (loc.Length < 20) continue;
                    int otherPort = (loc[0] << 24) | (loc[1] << 16) | (loc[2] << 8) | loc[3];
                    using (var probe = new TcpClient())
                    {
                        probe.Connect(IPAddress.Loopback, otherPort);
                    }
                    string otherKey = string.Concat(loc.Skip(4).Take(16).Select(x => x.ToString("X2")));
                    Console.Error.WriteLine("A daemon is already running for this sandbox:");
                    Console.Error.WriteLine("   " + otherPort + " " + otherKey + " : " + sandbox);
                    Console.Error.Flush();
                    return true;
                }
                catch (Exception)
                {
                    // not answering: a stale registration
                }
            }
            return false;
        }

        // <dir>/<pid>/: "sandboxes" (one path a line), "location" (4-byte big-endian port + 16 key
        // bytes), "alivelock" held open while the daemon runs.
        static FileStream Register(byte[] keyBytes)
        {
            try
            {
                string me = Path.Combine(daemonDir, "daemon-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                Directory.CreateDirectory(me);
                var loc = new List<byte> { (byte)(port >> 24), (byte)(port >> 16), (byte)(port >> 8), (byte)port };
                loc.AddRange(keyBytes);
                File.WriteAllBytes(Path.Combine(me, "location"), loc.ToArray());
                WriteSandboxList();
                return new FileStream(Path.Combine(me, "alivelock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("could not register daemon: " + e.Message);
                return null;
            }
        }

        static void WriteSandboxList()
        {
            string me = Path.Combine(daemonDir, "daemon-" + System.Diagnostics.Process.GetCurrentProcess().Id);
            lock (sandboxes) File.WriteAllLines(Path.Combine(me, "sandboxes"), sandboxes.ToArray());
        }

        static void StartAccepting(TcpListener l)
        {
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = l.AcceptTcpClient(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(c));
                }
            }) { IsBackground = true }.Start();
        }

        // ---------------------------------------------------------------- HTTP

        class Request
        {
            public string Method, Path, Query, Body;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    Request rq = ReadRequest(stream);
                    if (rq == null) return;
                    int status;
                    string body = Handle(rq, out status);
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                    string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 401 ? "Unauthorized" : status == 404 ? "Not Found" : "Error") + "\r\n"
                        + "Content-Type: text/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] h = Encoding.ASCII.GetBytes(head);
                    stream.Write(h, 0, h.Length);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("request failed: " + e);
                }
            }
        }

        static Request ReadRequest(NetworkStream s)
        {
            var head = new List<byte>();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
            }
            if (head.Count == 0) return null;
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            var rq = new Request { Method = first[0] };
            string target = first.Length > 1 ? first[1] : "/";
            int q = target.IndexOf('?');
            rq.Path = q < 0 ? target : target.Substring(0, q);
            rq.Query = q < 0 ? "" : target.Substring(q + 1);
            for (int i = 1; i < lines.Length; i++)
            {
                int c = lines[i].IndexOf(':');
                if (c > 0) rq.Headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
            }
            int len;
            if (rq.Headers.TryGetValue("Content-Length", out string cl) && int.TryParse(cl, out len) && len > 0)
            {
                byte[] body = new byte[len];
                int read = 0;
                while (read < len)
                {
                    int r = s.Read(body, read, len - read);
                    if (r <= 0) break;
                    read += r;
                }
                rq.Body = Encoding.UTF8.GetString(body, 0, read);
            }
            return rq;
        }

        static string Error(out int status, int code, string message, string errorClass, object errorData = null)
        {
            status = code;
            var error = new Dictionary<string, object> { { "errorMessage", message }, { "errorClass", errorClass }, { "errorCode", code.ToString() } };
            if (errorData != null) error["errorData"] = errorData;
            return Json.Serialize(error);
        }

        static string Handle(Request rq, out int status)
        {
            if (!rq.Headers.TryGetValue("X-Secret-Key", out string given) || !string.Equals(given, key, StringComparison.Ordinal))
            {
                return Error(out status, 401, "The daemon key is missing or wrong.", "com.ibm.team.filesystem.client.daemon.InvalidKeyException");
            }
            status = 200;
            if (rq.Path == "/notifications")
            {
                return Json.Serialize(TakeNotifications(Parse(rq.Query)));
            }
            string[] parts = rq.Path.Trim('/').Split('/');
            if (parts.Length != 3 || parts[0] != "service")
            {
                return Error(out status, 404, "No such resource: " + rq.Path, "java.lang.IllegalArgumentException");
            }
            var parms = Parse(rq.Method == "GET" ? rq.Query : rq.Body);
            rq.Headers.TryGetValue("X-Request-Progress", out string progressKey);
            try
            {
                object result;
                lock (stateLock)
                {
                    Progress(progressKey, parts[2], 0);
                    requestMethod = rq.Method;
                    result = Reply(parts[2], Dispatch(parts[1], parts[2], parms));
                    Progress(progressKey, parts[2], 100);
                }
                return Json.Serialize(result);
            }
            catch (NotFound e)
            {
                return Error(out status, 404, e.Message, "java.lang.UnsupportedOperationException");
            }
            catch (Exception e)
            {
                return Error(out status, 500, e.Message, "com.ibm.team.repository.common.TeamRepositoryException", (e as Refused)?.ErrorData);
            }
        }

        class NotFound : Exception { public NotFound(string m) : base(m) { } }

        // A request refused with what the client reads from the error (its errorData).
        class Refused : Exception
        {
            public readonly object ErrorData;
            public Refused(string m, object errorData) : base(m) { ErrorData = errorData; }
        }

        // Form fields: repeated names make arrays; a value that is a JSON object is a nested
        // parameter wrapper.
        static Dictionary<string, List<string>> Parse(string form)
        {
            var d = new Dictionary<string, List<string>>();
            if (string.IsNullOrEmpty(form)) return d;
            foreach (string pair in form.Split('&'))
            {
                if (pair.Length == 0) continue;
                int e = pair.IndexOf('=');
                string k = HttpUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e));
                string v = e < 0 ? "" : HttpUtility.UrlDecode(pair.Substring(e + 1));
                if (!d.TryGetValue(k, out var l)) d[k] = l = new List<string>();
                l.Add(v);
            }
            return d;
        }

        static string One(Dictionary<string, List<string>> p, string k)
        {
            return p.TryGetValue(k, out var l) && l.Count > 0 ? l[0] : null;
        }

        static bool Flag(Dictionary<string, List<string>> p, string k)
        {
            return string.Equals(One(p, k), "true", StringComparison.OrdinalIgnoreCase);
        }

        static bool Flag(Dictionary<string, object> o, string k)
        {
            return o != null && o.TryGetValue(k, out object v) && v is bool b && b;
        }

        static List<Dictionary<string, object>> Objects(Dictionary<string, List<string>> p, string k)
        {
            var r = new List<Dictionary<string, object>>();
            if (p.TryGetValue(k, out var l))
                foreach (string v in l) if (v.TrimStart().StartsWith("{")) r.Add(Json.Deserialize<Dictionary<string, object>>(v));
            return r;
        }

        static Dictionary<string, object> Obj(Dictionary<string, object> o, string k)
        {
            return o != null && o.TryGetValue(k, out object v) ? v as Dictionary<string, object> : null;
        }

        static string Str(Dictionary<string, object> o, string k)
        {
            return o != null && o.TryGetValue(k, out object v) && v != null ? Convert.ToString(v) : null;
        }

        static List<string> Strs(Dictionary<string, object> o, string k)
        {
            var r = new List<string>();
            if (o != null && o.TryGetValue(k, out object v) && v is System.Collections.IEnumerable e && !(v is string))
                foreach (object x in e) if (x != null) r.Add(Convert.ToString(x));
            return r;
        }

        static List<Dictionary<string, object>> Objs(Dictionary<string, object> o, string k)
        {
            var r = new List<Dictionary<string, object>>();
            if (o != null && o.TryGetValue(k, out object v) && v is System.Collections.IEnumerable e && !(v is string))
                foreach (object x in e) if (x is Dictionary<string, object> dx) r.Add(dx);
            return r;
        }

        // ---------------------------------------------------------------- notifications

        static void Notify(string notificationKey, string className, Dictionary<string, object> notification)
        {
            lock (notifications)
            {
                notifications.Add(new Dictionary<string, object> { { "seq", ++notificationSeq }, { "key", notificationKey }, { "className", className }, { "notification", notification } });
                if (notifications.Count > 1000) notifications.RemoveAt(0);
                Monitor.PulseAll(notifications);
            }
        }

        static void Progress(string progressKey, string task, int done)
        {
            if (string.IsNullOrEmpty(progressKey)) return;
            Notify(progressKey, "ProgressMonitorDTO", new Dictionary<string, object> { { "progress", done }, { "taskName", task }, { "subTask", task }, { "cancelled", false } });
        }

        // Long poll: hands out every notification after "after", waiting up to "wait" ms for one.
        static Dictionary<string, object> TakeNotifications(Dictionary<string, List<string>> p)
        {
            int after = int.TryParse(One(p, "after"), out int a) ? a : 0;
            int wait = int.TryParse(One(p, "wait"), out int w) ? w : 0;
            lock (notifications)
            {
                DateTime end = DateTime.Now.AddMilliseconds(wait);
                while (!notifications.Any(n => (int)n["seq"] > after) && DateTime.Now < end)
                {
                    Monitor.Wait(notifications, end - DateTime.Now);
                }
                var list = notifications.Where(n => (int)n["seq"] > after).ToList();
                return new Dictionary<string, object> { { "last", notificationSeq }, { "notifications", list } };
            }
        }

        // ---------------------------------------------------------------- the repository server

        // A call to the repository server of a login, as the client makes it: a form login with the
        // login's user id and password first (its session cookie kept), then the path. Null where no
        // server answers (or it refuses): the daemon then keeps to its own state.
        static string ServerText(string repo, string method, string path, string form)
        {
            byte[] answer = ServerBytes(repo, method, path, form);
            return answer == null ? null : Encoding.UTF8.GetString(answer);
        }

        // The bytes the login's server answers (e.g. a file's content), or null.
        static byte[] ServerBytes(string repo, string method, string path, string form)
        {
            if (repo == null || !logins.ContainsKey(repo)) return null;
            try
            {
                if (!serverSessions.TryGetValue(repo, out CookieContainer cookies))
                {
                    cookies = new CookieContainer();
                    passwords.TryGetValue(repo, out string password);
                    Send(repo, "POST", "j_security_check", "j_username=" + Uri.EscapeDataString(logins[repo] ?? "") + "&j_password=" + Uri.EscapeDataString(password ?? ""), cookies);
                    serverSessions[repo] = cookies;
                }
                return Send(repo, method, path, form, cookies);
            }
            catch (Exception e) when (e is WebException || e is UriFormatException || e is NotSupportedException || e is IOException)
            {
                serverSessions.TryRemove(repo, out _);
                return null;
            }
        }

        static byte[] Send(string repo, string method, string path, string form, CookieContainer cookies)
        {
            var rq = (HttpWebRequest)WebRequest.Create(repo.TrimEnd('/') + "/" + path + (method == "GET" && form != null ? "?" + form : ""));
            rq.Method = method;
            rq.CookieContainer = cookies;
            rq.Timeout = 10000;
            if (method != "GET" && form != null)
            {
                byte[] b = Encoding.UTF8.GetBytes(form);
                rq.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                using (var s = rq.GetRequestStream()) s.Write(b, 0, b.Length);
            }
            using (var rs = rq.GetResponse())
            using (var m = new MemoryStream())
            {
                rs.GetResponseStream().CopyTo(m);
                return m.ToArray();
            }
        }

        // The value a service of the server answers (body.response.returnValue.value), or null.
        static Dictionary<string, object> ServerValue(string repo, string method, string service, string form)
        {
            string text = ServerText(repo, method, "service/" + service, form);
            try { return text == null ? null : Obj(Obj(Obj(Obj(Json.Deserialize<Dictionary<string, object>>(text), "body"), "response"), "returnValue"), "value"); }
            catch (ArgumentException) { return null; }
            catch (InvalidOperationException) { return null; }
        }

        static string Form(params string[] pairs)
        {
            var sb = new StringBuilder();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                if (pairs[i + 1] != null) sb.Append(sb.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(pairs[i])).Append('=').Append(Uri.EscapeDataString(pairs[i + 1]));
            return sb.ToString();
        }

        // The repository's id: the one its server answers, else one the daemon gives it and keeps.
        static string RepositoryId(string url)
        {
            if (url == null) return null;
            if (serverIds.TryGetValue(url, out string id)) return id;
            id = ServerText(url, "GET", "repo/repositoryId", null);
            if (id != null) return serverIds[url] = id.Trim();
            UpdateStore(s => { if (!s.RepositoryIds.TryGetValue(url, out id)) s.RepositoryIds[url] = id = NewId(); });
            return id;
        }

        // ---------------------------------------------------------------- state

        public class ChangeEntry
        {
            public string Path;          // relative to the component root
            public string ItemId;        // versionable item id
            public string Before;        // base64 content before, null when added
            public string After;         // base64 content after, null when deleted
        }

        public class ChangeSet
        {
            public string ItemId, ComponentId, Comment, Author, RepositoryUrl;
            public bool Active;
            public long Created; // ms since 1970 (UTC)
            public long Modified; // ms since 1970 (UTC) of its last change after its creation (check-in, comment, completion, changes moved in or out), 0 for none
            public long LastChange() { return Math.Max(Created, Modified); }
            public void Touch() { Modified = Millis(DateTime.UtcNow); }
            public List<ChangeEntry> Changes = new List<ChangeEntry>();
            public List<string> WorkItems = new List<string>(); // item ids of the linked work items
            public List<Dictionary<string, string>> ChangeRequests = new List<Dictionary<string, string>>(); // linked change requests (uri, label)
        }

        public class Workspace
        {
            public string RepositoryUrl, ItemId, Name, FlowTargetId;
            public Dictionary<string, string> Components = new Dictionary<string, string>();
            public List<string> ChangeSets = new List<string>();
            public Dictionary<string, List<string>> Subcomponents = new Dictionary<string, List<string>>(); // parent component -> its subcomponents
            public string Description, ReadScope, ReadScopeDefersTo, SandboxSubfolder;
            public bool Stream;
            public Dictionary<string, object> Owner; // its owner's handle as its server answers it (with the owner's item type name)
            public Dictionary<string, string> FlowTargets = new Dictionary<string, string>(); // flow target -> its direction (incoming, outgoing, incoming_outgoing)
            public Dictionary<string, List<string>> FlowScopes = new Dictionary<string, List<string>>(); // flow target -> the components it flows (none: all)
            public string ExclusiveFileLockPatterns; // comma-separated patterns of the files locked when first changed
        }

        public class LockEntry
        {
            public string RepositoryUrl, WorkspaceId, ComponentId, VersionableId, ContributorId;
        }

        public class Store
        {
            public Dictionary<string, Workspace> Workspaces = new Dictionary<string, Workspace>();
            public Dictionary<string, ChangeSet> ChangeSets = new Dictionary<string, ChangeSet>();
            public List<LockEntry> Locks = new List<LockEntry>();
            public Dictionary<string, Dictionary<string, object>> WorkItemSyncs = new Dictionary<string, Dictionary<string, object>>(); // work item item id -> its id and label
            public Dictionary<string, string> RepositoryIds = new Dictionary<string, string>(); // repository URL -> id, where no server gives one
            public Dictionary<string, List<Dictionary<string, string>>> FileLinks = new Dictionary<string, List<Dictionary<string, string>>>(); // file item id -> its related artifact links
            public Dictionary<string, Review> Reviews = new Dictionary<string, Review>(); // work item key (WsKey of its repository and item id) -> its review (Reviews.cs)
            public List<SandboxLoad> Loads = new List<SandboxLoad>(); // where each workspace is loaded (LoadsRemembered.cs)
        }

        public class Loaded
        {
            public string RepositoryUrl, WorkspaceId, ComponentId, Root;
            public List<string> Known = new List<string>();   // the workspace's change sets the sandbox holds
            public List<string> Folders = new List<string>(); // the folders and files of the component loaded (paths in it), none for all
            public string At; // the folder or file of the component loaded at Root (Load As; path in it), none for its root
        }

        public class Sandbox
        {
            public List<Loaded> Components = new List<Loaded>();
            public Dictionary<string, string> Base = new Dictionary<string, string>();    // sandbox-relative path -> base64
            public Dictionary<string, string> ItemIds = new Dictionary<string, string>(); // sandbox-relative path -> item id
            public Dictionary<string, string> Current = new Dictionary<string, string>(); // component id -> current change set
        }

        static string StorePath { get { return Path.Combine(daemonDir, "repository", "store.json"); } }

        static T WithFile<T>(string path, Func<T> fresh, Func<T, bool> work) where T : class
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            for (int i = 0; ; i++)
            {
                try
                {
                    using (var fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        fs.Lock(0, 1); // FileShare.None keeps out only this process under Mono; the lock keeps out the other daemons too
                        string text = new StreamReader(fs, Encoding.UTF8).ReadToEnd();
                        T value = text.Length == 0 ? fresh() : Json.Deserialize<T>(text);
                        if (work(value))
                        {
                            byte[] b = Encoding.UTF8.GetBytes(Json.Serialize(value));
                            fs.SetLength(0);
                            fs.Write(b, 0, b.Length);
                        }
                        return value;
                    }
                }
                catch (IOException) when (i < 600)
                {
                    Thread.Sleep(50);
                }
            }
        }

        static Store ReadStore() { return WithFile(StorePath, () => new Store(), s => false); }
        static void UpdateStore(Action<Store> a) { WithFile(StorePath, () => new Store(), s => { a(s); return true; }); }

        static string SandboxFile(string sandbox) { return Path.Combine(sandbox, ".jazz5", "stub-daemon-state.json"); }
        static Sandbox ReadSandbox(string sandbox) { return WithFile(SandboxFile(sandbox), () => new Sandbox(), s => false); }
        static void UpdateSandbox(string sandbox, Action<Sandbox> a) { WithFile(SandboxFile(sandbox), () => new Sandbox(), s => { a(s); return true; }); }

        static string WsKey(string repo, string ws) { return (repo ?? "") + "|" + ws; }

        static Workspace Ws(Store s, Dictionary<string, object> parmsWorkspace)
        {
            string repo = Str(parmsWorkspace, "repositoryUrl"), id = Str(parmsWorkspace, "workspaceItemId");
            if (id == null) return null;
            if (!s.Workspaces.TryGetValue(WsKey(repo, id), out var w))
            {
                w = new Workspace { RepositoryUrl = repo, ItemId = id, Name = id };
                ReadFromServer(w);
                s.Workspaces[WsKey(repo, id)] = w;
            }
            return w;
        }

        static string NewId() { return "_" + Guid.NewGuid().ToString("N").Substring(0, 22); }

        static IEnumerable<string> AllSandboxes()
        {
            lock (sandboxes) return sandboxes.ToList();
        }

        // The sandboxes of every daemon registered in the daemon directory: an accept reaches each
        // sandbox that loads the updated workspace, whichever daemon it was handed to.
        static IEnumerable<string> RegisteredSandboxes()
        {
            var all = new HashSet<string>(AllSandboxes());
            foreach (string dir in Directory.GetDirectories(daemonDir, "daemon-*"))
                try { all.UnionWith(File.ReadAllLines(Path.Combine(dir, "sandboxes"))); } catch (IOException) { }
            return all;
        }

        // The file content of one component of a workspace: its change sets applied in order.
        static Dictionary<string, string> Content(Store s, Workspace w, string componentId, out Dictionary<string, string> itemIds)
        {
            var files = new Dictionary<string, string>();
            itemIds = new Dictionary<string, string>();
            foreach (string csId in w.ChangeSets)
            {
                if (!s.ChangeSets.TryGetValue(csId, out var cs) || cs.ComponentId != componentId) continue;
                foreach (var c in cs.Changes)
                {
                    if (c.After == null) files.Remove(c.Path); else files[c.Path] = c.After;
                    itemIds[c.Path] = c.ItemId;
                }
            }
            return files;
        }

        static string Rel(string root, string path) { return (root + "/" + path).Replace('\\', '/'); }

        static string Full(string sandbox, string rel) { return Path.Combine(sandbox, rel.Replace('/', Path.DirectorySeparatorChar)); }

        static string Read64(string file) { return File.Exists(file) ? Convert.ToBase64String(File.ReadAllBytes(file)) : null; }

        static void Write64(string file, string content)
        {
            if (content == null) { if (File.Exists(file)) File.Delete(file); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, Convert.FromBase64String(content));
        }

        // Local changes of one loaded component: files whose content differs from the base.
        static List<ChangeEntry> LocalChanges(string sandbox, Sandbox sb, Loaded l)
        {
            var r = new List<ChangeEntry>();
            string rootDir = Full(sandbox, l.Root);
            var seen = new HashSet<string>();
            if (Directory.Exists(rootDir) || File.Exists(rootDir)) // a share's folder, or the file it loads
            {
                foreach (string f in File.Exists(rootDir) ? new[] { rootDir } : Directory.GetFiles(rootDir, "*", SearchOption.AllDirectories))
                {
                    string rel = f == rootDir ? l.Root : Rel(l.Root, f.Substring(rootDir.Length).TrimStart('/', '\\'));
                    if (rel.Contains("/.jazz") || (!sb.Base.ContainsKey(rel) && Ignored(sandbox, rel))) continue;
                    seen.Add(rel);
                    string now = Read64(f);
                    sb.Base.TryGetValue(rel, out string was);
                    if (now != was) r.Add(new ChangeEntry { Path = rel, Before = was, After = now, ItemId = sb.ItemIds.TryGetValue(rel, out string id) ? id : (sb.ItemIds[rel] = NewId()) });
                }
            }
            foreach (var kv in sb.Base)
                if (Holds(l, kv.Key) && !seen.Contains(kv.Key))
                    r.Add(new ChangeEntry { Path = kv.Key, Before = kv.Value, After = null, ItemId = sb.ItemIds.TryGetValue(kv.Key, out string id) ? id : null });
            return r;
        }

        // A deletion and an addition of the same versionable (a rename or a move: the new path kept
        // the old one's item id) are one move. Each change with the deletion it was moved from (or
        // null); the deletion of a move is not given on its own.
        static List<Tuple<ChangeEntry, ChangeEntry>> WithMoves(List<ChangeEntry> changes)
        {
            Func<ChangeEntry, ChangeEntry, bool> moved = (to, from) => to.ItemId != null && to.ItemId == from.ItemId && to.Before == null && to.After != null && from.Before != null && from.After == null;
            return changes.Where(c => !changes.Any(to => moved(to, c))).Select(c => Tuple.Create(c, changes.FirstOrDefault(from => moved(c, from)))).ToList();
        }

        // A change of a change set as the sync view gives it (paths as ChangeSetDto's): a move's
        // path hint is where the file was, its new path hint where it is; its states as the login's
        // server holds the change set's changes (Compare.cs).
        static Dictionary<string, object> ChangeDto(ChangeSet cs, ChangeEntry c, ChangeEntry from, string root, Dictionary<string, Dictionary<string, object>> states)
        {
            Func<string, string> hint = path => root == null ? path : "/" + Rel(root, path);
            string before = (from ?? c).Before;
            return new Dictionary<string, object>
            {
                { "pathHint", hint((from ?? c).Path) }, { "newPathHint", from == null ? null : hint(c.Path) }, { "moveType", from != null },
                { "versionableItemId", c.ItemId }, { "versionableItemType", "file" },
                { "addType", before == null }, { "deleteType", c.After == null }, { "modifyType", before != null && c.After != null && before != c.After }, { "contentChange", before != c.After },
                { "beforeStateId", before == null ? null : StateOf(states, c.ItemId, "beforeStateId") }, { "afterStateId", c.After == null ? null : StateOf(states, c.ItemId, "afterStateId") },
                { "lastMergeState", MergeStartState(cs, c.ItemId) }, { "potentialConflict", MergedState(cs.ItemId, c.ItemId) != null },
            };
        }

        // The sandbox's state with an item id given to each new file and kept, so the id a sync view
        // shows for it is the one a check-in or undo of the file by id finds.
        static Sandbox WithNewIds(string sandbox)
        {
            return WithFile(SandboxFile(sandbox), () => new Sandbox(), sb => { foreach (var l in sb.Components) LocalChanges(sandbox, sb, l); return true; });
        }

        static string SandboxOf(string path, IEnumerable<string> among = null)
        {
            if (path == null) return AllSandboxes().FirstOrDefault();
            string full = Normalize(path);
            return (among ?? AllSandboxes()).Where(s => full == s || full.StartsWith(s + "/") || full.StartsWith(s + "\\")).OrderByDescending(s => s.Length).FirstOrDefault();
        }

        // ---------------------------------------------------------------- services

        // The class each call's reply is read as by the client (the return types of its service
        // interfaces); other calls answer no value.
        static readonly Dictionary<string, string> ReplyClass = new Dictionary<string, string>
        {
            { "VerifyVersions", "lifecycle.core:CompatabilityDTO" },
            { "Login", "core:TeamRepositoryDTO" }, { "TeamRepository", "core:TeamRepositoryDTO" }, { "TeamRepositories", "core:TeamRepositoriesDTO" },
            { "RegisterSandboxes", "core:SandboxDTO[]" }, { "RegisteredSandboxes", "core:SandboxDTO[]" },
            { "LoadCFA", "load:LoadResultDTO" }, { "UnloadCFA", "load:UnLoadResultDTO" }, { "SandboxPaths", "load:SandboxPathsResultDTO" },
            { "ChangeSets", "sync:ChangeSetSyncDTO[]" },
            { "SyncView", "sync:SyncViewDTO" }, { "RefreshSyncView", "sync:SyncViewDTO" }, { "JoinSyncView", "sync:SyncViewDTO" }, { "SyncStatus", "sync:SyncStatusDTO" },
            { "CheckInChanges", "changeset:CheckInResultDTO" }, { "UndoLocalChanges", "changeset:UndoLocalChangesResultDTO" },
            { "UndoCheckedInChanges", "changeset:UndoCheckedInChangesResultDTO" }, { "Deliver", "changeset:DeliverResultDTO" },
            { "WorkspaceUpdate", "changeset:WorkspaceUpdateResultDTO" },
            { "PutWorkspace", "workspace:PutWorkspaceResultDTO" },
            { "SubComponentInfo", "core:SubComponentInfoDTO" },
            { "SyncDescription", "sync:DescriptionSyncDTO" }, { "IgnoredResources", "ignores:IgnoredResourcesDTO" },
            { "ResourceProperties", "resource:ResourcesDTO" }, { "FetchResourceProperties", "resource:ResourcesDTO" },
            { "CreateChangeSet", "changeset:CreateResultDTO" }, { "Workspace", "core:WorkspaceDetailsDTO" },
            { "GetWorkspaceDetails", "workspace:GetWorkspaceDetailsResultDTO" }, { "WorkspaceDetails", "workspace:GetWorkspaceDetailsResultDTO" },
            { "WorkItemHierarchy", "com.ibm.team.filesystem.workitems.hierarchy:WorkItemHierarchyRootDTO" },
            { "GetBaselines", "sync:GetBaselinesDTO" },
            { "CreateBaselines", "workspace:CreateBaselineResultDTO" }, { "CreateBaselineSet", "workspace:CreateBaselineSetResultDTO" },
            { "BaselineSets", "sync:GetBaselineSetsDTO" }, { "BaselineHierarchy", "core:BaselineDTO" },
            { "WorkspaceCustomAttributes", "workspace:WorkspaceCustomAttributesDTO" }, { "BaselineCustomAttributes", "workspace:BaselineCustomAttributesDTO" },
            { "BaselineSetCustomAttributes", "workspace:BaselineCustomAttributesDTO" },
            { "ValidateLoadCFA", "load:LoadEvaluationDTO" }, { "VerifyInSync", "sync:VerifyInSyncResultDTO" },
            { "Share", "share:ShareResultDTO" }, { "Shares", "core:ShareDTO[]" },
            { "MoveFoldersInWorkspace", "workspace:MoveFoldersInWorkspaceResultDTO" }, { "MoveVersionablesInWorkspace", "workspace:MoveFoldersInWorkspaceResultDTO" },
            { "LinkTypes", "resource:FileLinkTypeDTO[]" }, { "ProjectPickerInfo", "changeset:AssociateChangeRequestInfoDTO[]" },
            { "GlobalConfigurationDialogs", "core:OslcDialog_DTO[]" }, { "RelatedArtifacts", "com.ibm.team.scm.dto2:RelatedArtifactsDTO[]" },
            { "WorkspaceFromHistoryReference", "core:WorkspaceDetailsDTO" }, { "AddChangeRequest", "changeset:AddChangeRequestDTO" }, { "RemoveChangeRequest", "changeset:RemoveChangeRequestDTO" },
            { "ComponentsCE", "sync:CESyncDTO" }, { "AllStructuralChangesCE", "sync:ChangeSetSyncDTO[]" },
            { "ResolveWithProposed", "conflict:ResolveWithProposedResultDTO" }, { "ResolveAsMerged", "conflict:ResolveAsMergedResultDTO" },
            { "AutoResolve", "conflict:ResolveAutoMergeResultDTO" }, { "AutoResolveLocalConflicts", "conflict:AutoResolveLocalConflictsResultDTO" },
            { "UndoMerges", "changeset:UndoMergesResultDTO" },
            { "CreateCurrentPatch", "patch:UpdateCurrentPatchResultDTO" },
            { "LockResources", "locks:LockResourcesResultDTO" }, { "UnlockResources", "locks:UnlockResourcesResultDTO" }, { "LockedResources", "locks:LockedResourcesDTO" },
            { "SuspendChangeSets", "changeset:SuspendResultDTO" }, { "ResumeChangeSets", "changeset:ResumeResultDTO" }, { "DiscardChangeSets", "changeset:DiscardResultDTO" },
            { "CompleteChangeSets", "changeset:CompleteChangeSetsResultDTO" }, { "AcceptAsPatch", "sync:AcceptAsPatchDTO" }, { "MergePatch", "sync:MergePatchDTO" },
            { "TransferLockResources", "locks:LockResourcesResultDTO" },
            { "FindShareables", "share:FindShareablesDTO" }, { "LoadFiles", "load:LoadFileOperationResultDTO" }, { "SandboxLoadRules", "load:SandboxLoadRulesResultDTO" },
            { "CheckinPolicy", "core:CheckinPolicyDTO" }, { "ContentTransfer", "core:ContentTransferDTO" }, { "SyncViewFilters", "sync:SyncViewFiltersDTO" },
            { "AcceptQueue", "patch:AcceptQueueDTO" }, { "RebuildCopyFileArea", "corruption:RebuildCopyFileAreaDTO" },
            { "SubmitForReview", "com.ibm.team.filesystem.workitems.rest:SubmitForReviewResultDTO" }, { "CodeReviewTargetStream", "com.ibm.team.scm.rich.rest.dto:ScmWorkspace" },
        };

        static Dictionary<string, object> Typed(string qualified, object value)
        {
            var d = new Dictionary<string, object> { { "_eQualifiedClassName", qualified } };
            if (value is Dictionary<string, object> v) foreach (var kv in v) d[kv.Key] = kv.Value;
            return d;
        }

        // The reply envelope: body.response.returnValue holds the value, typed by its class.
        static Dictionary<string, object> Reply(string method, object result)
        {
            object returnValue;
            const string dtos = "com.ibm.team.repository.dtos:";
            if (result is string text)
            {
                returnValue = new Dictionary<string, object> { { "_eQualifiedClassName", dtos + "PrimitiveDataArg" }, { "value", text } };
            }
            else if (result == null || !ReplyClass.TryGetValue(method, out string cls))
            {
                returnValue = Typed(dtos + "NullDataArg", null);
            }
            else
            {
                string[] nc = cls.TrimEnd(']', '[').Split(':');
                string qualified = (nc[0].StartsWith("com.") ? "" : "com.ibm.team.filesystem.rest.client.") + nc[0] + ":" + nc[1];
                if (cls.EndsWith("[]"))
                {
                    var values = ((System.Collections.IEnumerable)result).Cast<object>().Select(x => (object)Typed(qualified, x)).ToList();
                    returnValue = new Dictionary<string, object> { { "_eQualifiedClassName", dtos + "ComplexArrayDataArg" }, { "values", values } };
                }
                else
                {
                    returnValue = new Dictionary<string, object> { { "_eQualifiedClassName", dtos + "ComplexDataArg" }, { "value", Typed(qualified, result) } };
                }
            }
            return new Dictionary<string, object> { { "body", new Dictionary<string, object> { { "response", new Dictionary<string, object> { { "returnValue", returnValue } } } } } };
        }

        static object Dispatch(string service, string method, Dictionary<string, List<string>> p)
        {
            if (service.EndsWith(".ILifecycleRestClient"))
            {
                switch (method)
                {
                    case "Shutdown": shutdown.Set(); return null;
                    // Every service asked about is answered as compatible, with the version the
                    // client expects echoed back as the installed one; the real daemon answers
                    // with the versions it actually has installed and can report a mismatch.
                    case "VerifyVersions":
                        var asked = Objects(p, "services").Select(x => new Dictionary<string, object> { { "key", Str(x, "interfaceId") },
                            { "value", new Dictionary<string, object> { { "compatible", true }, { "installedVersion", Str(x, "expectedVersion") } } } });
                        return new Dictionary<string, object> { { "services", asked.ToList() } };
                }
            }
            else if (service.EndsWith(".IFilesystemRestClient"))
            {
                switch (method)
                {
                    case "Login":
                        // Login here only records the user id and password and answers the
                        // repository as logged in, checking nothing until a later server call is
                        // made; the real daemon logs in to the repository server at this point and
                        // fails the request when the server refuses.
                        logins[One(p, "repositoryUrl") ?? ""] = One(p, "userId");
                        passwords[One(p, "repositoryUrl") ?? ""] = One(p, "password");
                        serverSessions.TryRemove(One(p, "repositoryUrl") ?? "", out _);
                        return TeamRepository(One(p, "repositoryUrl"));
                    case "Logout":
                        logins.TryRemove(One(p, "repositoryUrl") ?? "", out _);
                        return null;
                    case "TeamRepositories":
                        return new Dictionary<string, object> { { "repositories", logins.Keys.Select(TeamRepository).ToList() } };
                    case "TeamRepository":
                        return TeamRepository(One(p, "repositoryUrl"));
                    case "RegisterSandboxes":
                        foreach (string s in p.TryGetValue("sandboxPaths", out var l) ? l : new List<string>())
                            lock (sandboxes) if (!sandboxes.Contains(Normalize(s))) sandboxes.Add(Normalize(s));
                        WriteSandboxList();
                        return SandboxList();
                    case "DeregisterSandbox":
                        foreach (string s in p.TryGetValue("sandboxPaths", out var l2) ? l2 : new List<string>())
                            lock (sandboxes) sandboxes.Remove(Normalize(s));
                        WriteSandboxList();
                        return null;
                    case "RegisteredSandboxes":
                        return SandboxList();
                    case "Activate":
                        UpdateStore(s => { foreach (var w in Objects(p, "workspaces")) Ws(s, w); });
                        return null;
                    case "SetWorkspaceTarget":
                        UpdateStore(s =>
                        {
                            var active = Ws(s, Objects(p, "activeWorkspace").FirstOrDefault());
                            var target = Ws(s, Objects(p, "targetWorkspace").FirstOrDefault());
                            active.FlowTargetId = target.ItemId;
                        });
                        Notify("SyncViewDTORefreshNotification", null, null);
                        return null;
                    case "LoadCFA": return Load(p);
                    case "ValidateLoadCFA": return ValidateLoadCFA(p);
                    case "VerifyInSync": return VerifyInSync(p);
                    case "UnloadCFA": return Unload(p);
                    case "SyncView":
                    case "RefreshSyncView":
                    case "JoinSyncView":
                        return SyncView();
                    case "SyncStatus": return SyncStatus();
                    case "ChangeSets": return ChangeSets(p);
                    case "CheckInChanges": return CheckIn(p);
                    case "UndoLocalChanges": return UndoLocal(p);
                    case "UndoCheckedInChanges": return UndoCheckedIn(p);
                    case "Deliver": return Deliver(p);
                    case "WorkspaceUpdate": return Objects(p, "workspaceReplaceWithBaseline").Count > 0 ? ReplaceWithBaselines(p) : Objects(p, "workspaceReplaceWithWorkspace").Count > 0 ? ReplaceInFlowTarget(p)
                        : Objects(p, "workspaceReplaceWithHistory").Count > 0 ? ReplaceWithHistory(p) : Accept(p);
                    case "LockResources": return LockOrUnlock(p, true);
                    case "UnlockResources": return LockOrUnlock(p, false);
                    case "LockedResources": return LockedResources();
                    case "SandboxPaths": return SandboxPaths(p);
                    case "MoveResources": return Move(p);
                    case "PutWorkspace": return PutWorkspace(p);
                    case "SubComponentInfo": return SubComponentInfo(p);
                    case "SyncDescription": return SyncDescription();
                    case "IgnoredResources": return IgnoredResources(p);
                    case "AddIgnorePatterns": return AddOrRemoveIgnores(p, true);
                    case "RemoveIgnorePatterns": return AddOrRemoveIgnores(p, false);
                    case "Deactivate": return Deactivate(p);
                    case "Share": return Share(p);
                    case "CombineDeleteAdd": return CombineDeleteAdd(p);
                    case "Shares": return Shares(p);
                    case "MoveFoldersInWorkspace": return MoveFoldersInWorkspace(p);
                    case "MoveVersionablesInWorkspace": return MoveVersionablesInWorkspace(p);
                    case "GetRecomputeLocalChanges":
                        // Local changes are read from disk at each request: a recompute only tells the
                        // listeners to read them again.
                        Notify("SyncViewDTORefreshNotification", null, null);
                        return null;
                    case "ResourceProperties":
                        if (requestMethod == "POST") { ResourcePropertyChanges(p); return SetResourceProperties(p); }
                        goto case "FetchResourceProperties";
                    case "FetchResourceProperties": return ResourceProperties(p);
                    case "FindShareables": return FindShareables(p);
                    case "LoadFiles": return LoadFiles(p);
                    case "DeleteContent": return DeleteContent(p);
                    case "SandboxLoadRules": return SandboxLoadRules(p);
                    case "SetVersionablePermissions": return SetVersionablePermissions(p);
                    case "CorruptionListener": return CorruptionListener(p);
                    case "RebuildCopyFileArea": return RebuildCopyFileArea(p);
                    case "CheckinPolicy": return CheckinPolicy(p);
                    case "ContentTransfer": return ContentTransfer(p);
                    case "SyncViewFilters": return SyncViewFilters(p);
                    case "AcceptQueue": return AcceptQueue(p);
                    case "CreateChangeSet": return CreateChangeSet(p);
                    case "Workspace": return CreateWorkspace(p);
                    case "GetWorkspaceDetails":
                    case "WorkspaceDetails": return GetWorkspaceDetails(p);
                    case "WorkspaceSandboxSubfolder":
                        UpdateStore(s => Ws(s, Objects(p, "workspace").FirstOrDefault()).SandboxSubfolder = One(p, "subfolder"));
                        return null;
                    case "SandboxListeningEnablement":
                        SandboxListening = Flag(p, "enable");
                        return null;
                    case "GetBaselines": return GetBaselines(p);
                    case "CreateBaselines": return CreateBaselines(p);
                    case "UpdateBaseline": return UpdateBaseline(p);
                    case "BaselineHierarchy": return BaselineHierarchy(p);
                    case "CreateBaselineSet": return CreateBaselineSet(p);
                    case "UpdateBaselineSet": return UpdateBaselineSet(p);
                    case "RemoveBaselineSet": return RemoveBaselineSet(p);
                    case "BaselineSets": return BaselineSets(p);
                    case "DeleteWorkspace": return DeleteWorkspace(p);
                    case "PutComponent": return PutComponent(p);
                    case "WorkspaceCustomAttributes": return WorkspaceCustomAttributes(p);
                    case "BaselineCustomAttributes": return ItemCustomAttributes(p, "baseline", "baselineItemId", false);
                    case "SetBaselineCustomAttributes": return ItemCustomAttributes(p, "baseline", "baselineItemId", true);
                    case "BaselineSetCustomAttributes": return ItemCustomAttributes(p, "baselineSet", "baselineSetItemId", false);
                    case "SetBaselineSetCustomAttributes": return ItemCustomAttributes(p, "baselineSet", "baselineSetItemId", true);
                    case "OpenCE": return OpenChangeExplorer(p);
                    case "CompareCE": return CompareChangeExplorer(p);
                    case "InputNameCE": return ChangeExplorerInputOf(One(p, "inputID")).Name;
                    case "ComponentsCE": return ChangeExplorerComponents(p);
                    case "AllStructuralChangesCE": return ChangeExplorerStructuralChanges(p);
                    case "DeallocateCE": changeExplorerInputs.Remove(One(p, "inputID") ?? ""); return null;
                    case "ChangeLogString": return ChangeLogString(p);
                    case "AddChangeRequest": return AddOrRemoveChangeRequest(p, true);
                    case "RemoveChangeRequest": return AddOrRemoveChangeRequest(p, false);
                    case "LinkTypes": return LinkTypes(p);
                    case "ProjectPickerInfo": return ProjectPickerInfo(p);
                    case "GlobalConfigurationDialogs": return GlobalConfigurationDialogs(p);
                    case "RelatedArtifacts": return RelatedArtifacts(p);
                    case "WorkspaceFromHistoryReference": return WorkspaceFromHistoryReference(p);
                    case "SuspendChangeSets":
                    case "ResumeChangeSets":
                    case "DiscardChangeSets":
                    case "RemoveSuspendedChangeSets":
                    case "SetChangeSetComment":
                    case "SetCurrentChangeSet":
                    case "CompleteChangeSets":
                    case "RelocateChanges":
                    case "AcceptAsPatch":
                    case "MergePatch":
                    case "RemovePatch":
                    case "TransferLockResources": return ChangeSetJob(method, p);
                    case "ResolveWithProposed": return ResolveWithProposed(p);
                    case "ResolveAsMerged": return ResolveAsMerged(p);
                    case "AutoResolve": return AutoResolve(p);
                    case "ResolveLocalConflictsAsMerged": return ResolveLocalConflictsAsMerged(p);
                    case "AutoResolveLocalConflicts": return AutoResolveLocalConflicts(p);
                    case "UndoMerges": return UndoMerges(p);
                    case "CreateCurrentPatch": return CreateCurrentPatch(p);
                }
            }
            else if (service.EndsWith(".IFileSystemWorkItemRestClient"))
            {
                switch (method)
                {
                    // A change set the store holds, or else the login's server: the link is saved on
                    // the server (and kept with the store's change set).
                    case "AddWorkItem":
                    case "RemoveWorkItem":
                        string id = One(p, "changeSetId") ?? "", workItem = One(p, "workItemItemId");
                        if (!ReadStore().ChangeSets.ContainsKey(id) && ServerChangeSet(One(p, "repositoryUrl"), null, id) == null) throw new Exception("No change set " + id);
                        var linked = SaveLinkOnServer(p, method == "AddWorkItem" ? "addLink" : "removeLink");
                        UpdateStore(s =>
                        {
                            if (linked != null) s.WorkItemSyncs[workItem] = linked;
                            if (!s.ChangeSets.TryGetValue(id, out ChangeSet cs)) return;
                            cs.WorkItems.Remove(workItem);
                            if (method == "AddWorkItem") cs.WorkItems.Add(workItem);
                        });
                        Notify("SyncViewDTORefreshNotification", null, null);
                        return null;
                    case "WorkItemHierarchy": return WorkItemHierarchy(p);
                    case "SubmitForReview": return SubmitForReview(p);
                    case "CodeReviewTargetStream": return CodeReviewTargetStream(p);
                }
            }
            else if (service.EndsWith(".ICompareRestClient") && CompareRequests.ContainsKey(method))
            {
                return CompareRequests[method](p);
            }
            // A service or method without a case here is answered 404 with
            // UnsupportedOperationException, where the real daemon serves it.
            throw new NotFound(service + "/" + method + " is not kept by this stand-in daemon");
        }

        // ---------------------------------------------------------------- baselines

        const string RichService = "com.ibm.team.scm.common.rest.IScmRichClientRestService";

        // The repository's baselines (of a component, when one is named; those with the item ids
        // asked for, in their order, when ids are named) as the login's server answers the client's
        // baseline query, their names beginning with the name filter; of a workspace, its baseline
        // history (Baselines.cs). The stand-in keeps no baselines of its own.
        static object GetBaselines(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl"), component = One(p, "componentItemId");
            if (One(p, "workspaceItemId") != null) return BaselinesInWorkspace(p);
            var baselines = ServerBaselines(repo, component).Where(b => NameBegins(b, p)).ToList();
            if (p.TryGetValue("baselineItemIds", out var ids))
                baselines = ids.Select(id => baselines.FirstOrDefault(b => Str(b, "itemId") == id) ?? throw new Exception("No baseline " + id + " at " + repo)).ToList();
            var dtos = baselines.Select(b => (object)BaselineDto(b, repo)).ToList();
            return new Dictionary<string, object> { { "baselinesInRepository", dtos }, { "totalEntries", dtos.Count } };
        }

        // ---------------------------------------------------------------- work item links

        // Saves the change set's link on the work item at the repository server the request names,
        // in a session of the login the daemon was given, with the request the client saves work
        // item links with (the work item's current state id and an addLink command, or, when the
        // work item leaves the change set, a removeLink command: the stand-ins' own, as the client
        // sends none); answers the work item's number and label ("<id>: <summary>") as the server
        // gives them.
        static Dictionary<string, object> SaveLinkOnServer(Dictionary<string, List<string>> p, string command)
        {
            string repo = One(p, "repositoryUrl") ?? "", changeSet = One(p, "changeSetId"), workItem = One(p, "workItemItemId");
            var current = ServerWorkItem(repo, workItem, out var sync);
            string link = Json.Serialize(new Dictionary<string, object> { { "cmd", command }, { "type", "changeSetWorkItems" }, { "end", "source" },
                { "itemId", changeSet }, { "uri", repo.TrimEnd('/') + "/resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet } });
            if (ServerText(repo, "POST", "service/" + WorkItemRest + "WorkItem2", Form("itemId", workItem, "stateId", Str(current, "stateId"), "updateLinks", link)) == null)
                throw new Exception("The link to " + workItem + " can't be saved at " + repo);
            return sync;
        }

        const string WorkItemRest = "com.ibm.team.workitem.rest.IWorkItemRestService/";

        // A work item as the server gives it (with its state id), and as the sync view lists it: its
        // number and label ("<id>: <summary>").
        static Dictionary<string, object> ServerWorkItem(string repo, string workItem, out Dictionary<string, object> sync)
        {
            var current = ServerValue(repo, "GET", WorkItemRest + "WorkItemDTO2", Form("itemId", workItem, "includeLinks", "false", "attributes", "summary"));
            if (current == null) throw new Exception("The work item " + workItem + " can't be read at " + repo);
            string summary = Objs(current, "attributes").Where(a => Str(a, "key") == "summary").Select(a => Str(Obj(a, "value"), "label")).FirstOrDefault();
            sync = new Dictionary<string, object> { { "workItemItemId", workItem }, { "id", current["id"] }, { "label", current["id"] + ": " + summary } };
            return current;
        }

        // A linked work item in the sync view: its number and label as read when it was linked.
        static Dictionary<string, object> WorkItemSync(Store s, string workItemItemId)
        {
            return s.WorkItemSyncs.TryGetValue(workItemItemId, out var known) ? known : new Dictionary<string, object> { { "workItemItemId", workItemItemId } };
        }

        // The change sets asked for, in the order asked (paths in the context the settings name).
        static object ChangeSets(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var ids = p.TryGetValue("changeSetItemIds", out var l) ? l : new List<string>();
            string context = Str(Obj(Objects(p, "settings").FirstOrDefault(), "context"), "itemId");
            return ids.Select(id => ChangeSetAnswer(s, One(p, "repositoryUrl"), context, id)).Where(dto => dto != null).ToList();
        }

        // A change set as the daemon answers it: one the store holds, with its component's name, or
        // one the repository server holds (ServerChangeSets.cs); null where neither does.
        static Dictionary<string, object> ChangeSetAnswer(Store s, string repo, string context, string id)
        {
            if (!s.ChangeSets.ContainsKey(id)) return ServerChangeSet(repo, context, id);
            var dto = ChangeSetDto(s, id);
            dto["componentName"] = ComponentName(s, s.ChangeSets[id].ComponentId);
            return dto;
        }

        // A component's name as a workspace holding it has it (null when none does).
        static string ComponentName(Store s, string component)
        {
            return s.Workspaces.Values.Select(w => w.Components.TryGetValue(component, out string n) ? n : null).FirstOrDefault(n => n != null);
        }

        static Dictionary<string, object> TeamRepository(string url)
        {
            logins.TryGetValue(url ?? "", out string user);
            return new Dictionary<string, object> { { "repositoryURI", url }, { "stateLoggedIn", logins.ContainsKey(url ?? "") }, { "userId", user }, { "repositoryId", RepositoryId(url) } };
        }

        static List<Dictionary<string, object>> SandboxList()
        {
            return AllSandboxes().Select(s => new Dictionary<string, object> { { "sandboxPath", s }, { "registered", true } }).ToList();
        }

        static object SandboxPaths(Dictionary<string, List<string>> p)
        {
            var paths = new List<Dictionary<string, object>>();
            foreach (string path in p.TryGetValue("pathsToResolve", out var l) ? l : new List<string>())
            {
                string sb = SandboxOf(path);
                var segments = sb == null ? new string[0] : Normalize(path).Substring(Normalize(sb).Length).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                paths.Add(new Dictionary<string, object> { { "sandboxPath", sb }, { "relativePath", new Dictionary<string, object> { { "segments", segments } } } });
            }
            return new Dictionary<string, object> { { "paths", paths } };
        }

        // The sharing of files and folders of any registered sandbox: the loaded component (and
        // workspace) each lies in, its item id, whether it has a local change, its read context, a
        // versioned file's path in the component and state, and the rules ignoring an unversioned one.
        static object ResourceProperties(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var found = new List<object>();
            foreach (string path in p.TryGetValue("fullResourcePaths", out var l) ? l : new List<string>())
            {
                var props = new Dictionary<string, object> { { "fullPath", path } };
                string sandbox = SandboxOf(path, RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))));
                Sandbox sb = sandbox == null ? null : WithNewIds(sandbox);
                string rel = sandbox == null ? null : Normalize(path).Substring(sandbox.Length).Replace('\\', '/').Trim('/');
                var share = sb?.Components.FirstOrDefault(x => Holds(x, rel));
                if (share != null)
                {
                    s.Workspaces.TryGetValue(WsKey(share.RepositoryUrl, share.WorkspaceId), out var w);
                    props["shared"] = true;
                    props["share"] = new Dictionary<string, object>
                    {
                        { "repositoryId", RepositoryId(share.RepositoryUrl) }, { "contextItemId", share.WorkspaceId }, { "contextName", w?.Name }, { "isWorkspaceContext", true },
                        { "componentItemId", share.ComponentId }, { "componentName", w != null && w.Components.TryGetValue(share.ComponentId, out string n) ? n : share.ComponentId },
                        { "path", new Dictionary<string, object> { { "segments", share.Root.Split('/') } } }, { "sandboxPath", sandbox },
                    };
                    props["itemId"] = sb.ItemIds.TryGetValue(rel, out string id) ? id : FolderId(sandbox, rel);
                    props["versionableItemType"] = Directory.Exists(Normalize(path)) ? "folder" : "file";
                    props["path"] = new Dictionary<string, object> { { "sandboxPath", sandbox }, { "relativePath", new Dictionary<string, object> { { "segments", rel.Split('/') } } } };
                    props["dirty"] = LocalChanges(sandbox, sb, share).Any(c => c.Path == rel || c.Path.StartsWith(rel + "/"));
                    props["local"] = File.Exists(Normalize(path)) || Directory.Exists(Normalize(path));
                    props["remote"] = sb.Base.ContainsKey(rel);
                    AddFileProperties(props, sandbox, rel);
                    if (sb.Base.ContainsKey(rel)) AddRemoteState(props, share, rel);
                    props["permissionsContext"] = PermissionsContext(share, (string)props["itemId"]);
                }
                if (sandbox != null && rel.Length > 0 && !sb.Base.ContainsKey(rel)) AddIgnoreReason(props, sandbox, rel);
                found.Add(props);
            }
            return new Dictionary<string, object> { { "resourceProperties", found } };
        }

        static object Load(Dictionary<string, List<string>> p)
        {
            var requests = LoadsAsked(p);
            var loaded = new List<Dictionary<string, object>>();
            foreach (var r in requests)
            {
                string sandbox = Normalize(r.Item1 ?? SandboxOf(null));
                lock (sandboxes) if (!sandboxes.Contains(sandbox)) sandboxes.Add(sandbox);
                Workspace w = null;
                UpdateStore(s =>
                {
                    w = Ws(s, r.Item3);
                    if (!w.Components.ContainsKey(r.Item4)) w.Components[r.Item4] = r.Item4;
                });
                Store st = ReadStore();
                string root = string.IsNullOrEmpty(r.Item2) ? w.Components[r.Item4] : r.Item2.Trim('/', '\\').Replace('\\', '/');
                var files = ShareContent(st, w, r.Item4, out var ids);
                var share = new Loaded { RepositoryUrl = w.RepositoryUrl, WorkspaceId = w.ItemId, ComponentId = r.Item4, Root = root, Folders = r.Item5, At = r.Item6,
                    Known = w.ChangeSets.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == r.Item4).ToList() };
                if (r.Item6 == null || !files.ContainsKey(r.Item6)) Directory.CreateDirectory(Full(sandbox, root));
                foreach (string folder in r.Item5.Where(x => !files.ContainsKey(x))) Directory.CreateDirectory(Full(sandbox, InShare(share, folder)));
                UpdateSandbox(sandbox, sb =>
                {
                    sb.Components.RemoveAll(x => x.ComponentId == r.Item4 && x.WorkspaceId == w.ItemId);
                    sb.Components.Add(share);
                    foreach (var f in files.Where(f => InShare(share, f.Key) != null))
                    {
                        string rel = InShare(share, f.Key);
                        Write64(Full(sandbox, rel), f.Value);
                        sb.Base[rel] = f.Value;
                        sb.ItemIds[rel] = ids[f.Key];
                    }
                });
                loaded.Add(new Dictionary<string, object> { { "sandboxPath", sandbox }, { "componentItemId", r.Item4 }, { "workspaceItemId", w.ItemId }, { "path", root } });
            }
            RememberLoads(AllSandboxes());
            WriteSandboxList();
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "sharesLoaded", loaded } };
        }

        static object Unload(Dictionary<string, List<string>> p)
        {
            foreach (var req in Objects(p, "unloadRequests"))
            {
                string ws = Str(Obj(req, "workspace"), "workspaceItemId"), comp = Str(req, "componentItemId");
                foreach (string sandbox in AllSandboxes())
                    UpdateSandbox(sandbox, sb =>
                    {
                        foreach (var l in sb.Components.Where(x => x.WorkspaceId == ws && x.ComponentId == comp).ToList())
                        {
                            foreach (string rel in sb.Base.Keys.Where(k => Holds(l, k)).ToList())
                            {
                                if (Flag(p, "deleteContent")) Write64(Full(sandbox, rel), null);
                                sb.Base.Remove(rel);
                            }
                            sb.Components.Remove(l);
                        }
                    });
            }
            RememberLoads(AllSandboxes());
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        static bool Instruction(Dictionary<string, object> handler, string name, string value)
        {
            return string.Equals(Str(handler, name), value, StringComparison.OrdinalIgnoreCase);
        }

        static object CheckIn(Dictionary<string, List<string>> p)
        {
            var outOfSync = HandleOutOfSync(p);
            if (outOfSync != null) return outOfSync;
            var committed = new List<string>();
            foreach (var req in Objects(p, "paths"))
            {
                string sandbox = SandboxOf(Str(req, "sandboxPath"));
                if (sandbox == null) continue;
                var wanted = Strs(req, "resourcesToCheckIn").Select(x => InSandbox(sandbox, x)).ToList();
                string comment = Str(req, "newChangeSetComment");
                string givenCs = Str(Obj(req, "changeSet"), "changeSetItemId");
                Sandbox sb = ReadSandbox(sandbox);
                foreach (var l in sb.Components)
                {
                    var all = LocalChanges(sandbox, sb, l);
                    var changes = all.Where(c => wanted.Count == 0 || wanted.Any(x => Normalize(Full(sandbox, c.Path)) == x || Normalize(Full(sandbox, c.Path)).StartsWith(x + "/"))).ToList();
                    changes = all.Where(c => changes.Any(x => x == c || (x.ItemId != null && x.ItemId == c.ItemId))).ToList(); // both paths of a move
                    if (changes.Count == 0) continue;
                    committed.Add(Commit(sandbox, l, changes, givenCs, comment));
                }
            }
            foreach (var req in Objects(p, "components").Concat(Objects(p, "versionables")))
            {
                string ws = Str(Obj(req, "workspace"), "workspaceItemId"), comp = Str(req, "componentItemId");
                var versionables = Strs(req, "versionablesToCheckIn");
                foreach (string sandbox in AllSandboxes())
                {
                    Sandbox sb = ReadSandbox(sandbox);
                    foreach (var l in sb.Components.Where(x => x.WorkspaceId == ws && x.ComponentId == comp))
                    {
                        var changes = LocalChanges(sandbox, sb, l).Where(c => versionables.Count == 0 || versionables.Contains(c.ItemId)).ToList();
                        if (changes.Count > 0) committed.Add(Commit(sandbox, l, changes, Str(req, "changeSetItemId"), Str(req, "newChangeSetComment")));
                    }
                }
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "changeSetsCommitted", committed.Distinct().ToList() } };
        }

        static string Commit(string sandbox, Loaded l, List<ChangeEntry> changes, string changeSetId, string comment)
        {
            string csId = changeSetId;
            UpdateSandbox(sandbox, sb =>
            {
                if (csId == null && sb.Current.TryGetValue(l.ComponentId, out string cur)) csId = cur;
                foreach (var c in changes)
                {
                    sb.ItemIds[c.Path] = c.ItemId = c.ItemId ?? NewId();
                    if (c.After == null) sb.Base.Remove(c.Path); else sb.Base[c.Path] = c.After;
                }
            });
            UpdateStore(s =>
            {
                var w = Ws(s, new Dictionary<string, object> { { "repositoryUrl", l.RepositoryUrl }, { "workspaceItemId", l.WorkspaceId } });
                if (csId == null || !s.ChangeSets.TryGetValue(csId, out var cs) || !cs.Active)
                {
                    csId = NewId();
                    cs = new ChangeSet { ItemId = csId, ComponentId = l.ComponentId, Comment = comment ?? "", Active = true, Author = logins.TryGetValue(l.RepositoryUrl ?? "", out string author) ? author : logins.Values.FirstOrDefault(),
                        RepositoryUrl = l.RepositoryUrl, Created = Millis(DateTime.UtcNow) };
                    s.ChangeSets[csId] = cs;
                    w.ChangeSets.Add(csId);
                }
                foreach (var c in changes)
                {
                    string relInComp = InComponent(l, c.Path);
                    var prev = cs.Changes.FirstOrDefault(x => x.Path == relInComp);
                    if (prev != null) prev.After = c.After;
                    else cs.Changes.Add(new ChangeEntry { Path = relInComp, ItemId = c.ItemId, Before = c.Before, After = c.After });
                }
                cs.Changes.RemoveAll(x => x.Before == null && x.After == null); // added and taken away again in it
                cs.Touch();
            });
            UpdateSandbox(sandbox, sb =>
            {
                sb.Current[l.ComponentId] = csId;
                foreach (var x in sb.Components.Where(x => x.WorkspaceId == l.WorkspaceId && x.ComponentId == l.ComponentId && !x.Known.Contains(csId))) x.Known.Add(csId);
            });
            CheckInOnServer(l, csId, changes, comment);
            return csId;
        }

        // A new active change set of a workspace's component; as the current one it takes the next
        // check-ins of the component in the sandboxes that load it.
        static object CreateChangeSet(Dictionary<string, List<string>> p)
        {
            var ws = Objects(p, "workspace").FirstOrDefault();
            string comp = One(p, "componentItemId"), csId = NewId();
            UpdateStore(s =>
            {
                s.ChangeSets[csId] = new ChangeSet { ItemId = csId, ComponentId = comp, Comment = One(p, "comment") ?? "", Active = true, Author = Me(Str(ws, "repositoryUrl")),
                    RepositoryUrl = Str(ws, "repositoryUrl"), Created = Millis(DateTime.UtcNow) };
                Ws(s, ws).ChangeSets.Add(csId);
            });
            foreach (string sandbox in RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
                UpdateSandbox(sandbox, sb =>
                {
                    foreach (var l in sb.Components.Where(x => x.WorkspaceId == Str(ws, "workspaceItemId") && x.ComponentId == comp))
                    {
                        l.Known.Add(csId);
                        if (Flag(p, "current")) sb.Current[comp] = csId;
                    }
                });
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "changeSetItemId", csId } };
        }

        // The user's locks on the files undone are given up where the request asks to release
        // them, else answered as locks to release where it leaves that to the user.
        static object UndoLocal(Dictionary<string, List<string>> p)
        {
            var undone = new List<string>();
            var files = new List<Tuple<string, string>>(); // component, item id of each file undone
            foreach (var req in Objects(p, "undoRequests"))
            {
                string sandbox = SandboxOf(Str(req, "sandboxPath"));
                string ws = Str(Obj(req, "workspace"), "workspaceItemId"), comp = Str(req, "componentItemId");
                var ids = Strs(req, "versionableItemIds");
                UpdateSandbox(sandbox, sb =>
                {
                    foreach (var l in sb.Components.Where(x => (ws == null || x.WorkspaceId == ws) && (comp == null || x.ComponentId == comp)))
                        foreach (var c in LocalChanges(sandbox, sb, l))
                        {
                            if (ids.Count > 0 && !ids.Contains(c.ItemId)) continue;
                            Write64(Full(sandbox, c.Path), c.Before);
                            undone.Add(c.Path);
                            files.Add(Tuple.Create(l.ComponentId, c.ItemId));
                        }
                });
            }
            if (Flag(p, "autoReleaseLocks")) ReleaseMyLocks(files);
            Notify("SyncViewDTORefreshNotification", null, null);
            Store st = ReadStore();
            return new Dictionary<string, object> { { "cancelled", false }, { "undonePaths", undone },
                { "locksToRelease", One(p, "autoReleaseLocks") == null ? LockReports(st, MyLocksOn(st, files)) : new List<Dictionary<string, object>>() } };
        }

        // The changes undone leave the change set on the login's server too (WorkspaceChanges.cs);
        // the user's locks on their files are given up where the request asks.
        static object UndoCheckedIn(Dictionary<string, List<string>> p)
        {
            var wsParm = Objects(p, "workspace").FirstOrDefault();
            foreach (var u in Objects(p, "changesToUndo"))
            {
                string csId = Str(u, "changeSetItemId");
                var ids = Strs(u, "versionableItemIds");
                ChangeSet cs = null;
                bool removed = false;
                UpdateStore(s =>
                {
                    if (!s.ChangeSets.TryGetValue(csId, out cs)) return;
                    var undo = cs.Changes.Where(c => ids.Count == 0 || ids.Contains(c.ItemId)).ToList();
                    cs.Changes.RemoveAll(undo.Contains);
                    if (cs.Changes.Count == 0) { s.ChangeSets.Remove(csId); Ws(s, wsParm).ChangeSets.Remove(csId); removed = true; }
                    else cs.Touch();
                    cs = new ChangeSet { ComponentId = cs.ComponentId, Changes = undo };
                });
                if (cs == null) continue;
                UndoneOnServer(Str(wsParm, "repositoryUrl"), Str(wsParm, "workspaceItemId"), cs.ComponentId, csId, cs.Changes, removed);
                foreach (string sandbox in AllSandboxes())
                    UpdateSandbox(sandbox, sb =>
                    {
                        foreach (var l in sb.Components.Where(x => x.ComponentId == cs.ComponentId && x.WorkspaceId == Str(wsParm, "workspaceItemId")))
                        {
                            if (removed) l.Known.Remove(csId);
                            foreach (var c in cs.Changes.Where(c => InShare(l, c.Path) != null))
                            {
                                string rel = InShare(l, c.Path);
                                Write64(Full(sandbox, rel), c.Before);
                                if (c.Before == null) sb.Base.Remove(rel); else sb.Base[rel] = c.Before;
                            }
                        }
                    });
                if (Flag(p, "autoReleaseLocks")) ReleaseMyLocks(cs.Changes.Select(c => Tuple.Create(cs.ComponentId, c.ItemId)));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // A loaded component is out of sync when its workspace holds other change sets than the
        // sandbox does (another sandbox of the workspace changed it). The out-of-sync instructions
        // say what to do, by whether the sandbox has pending changes: "load" reloads the component
        // from the workspace; anything else (or none) stops the operation, naming the shares.
        static Dictionary<string, object> HandleOutOfSync(Dictionary<string, List<string>> p)
        {
            var instructions = Objects(p, "outOfSyncInstructions").FirstOrDefault();
            Store st = ReadStore();
            var stopped = new List<Dictionary<string, object>>();
            foreach (string sandbox in AllSandboxes())
                UpdateSandbox(sandbox, sb =>
                {
                    foreach (var l in sb.Components)
                    {
                        if (!st.Workspaces.TryGetValue(WsKey(l.RepositoryUrl, l.WorkspaceId), out var w)) continue;
                        var now = w.ChangeSets.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == l.ComponentId).ToList();
                        if (now.Count == l.Known.Count && !now.Except(l.Known).Any()) continue;
                        bool pending = LocalChanges(sandbox, sb, l).Count > 0;
                        string todo = Str(instructions, pending ? "outOfSyncWithPendingChanges" : "outOfSyncNoPendingChanges");
                        if (string.Equals(todo, "load", StringComparison.OrdinalIgnoreCase))
                        {
                            Reload(st, w, sandbox, sb, l);
                        }
                        else
                        {
                            stopped.Add(new Dictionary<string, object>
                            {
                                { "contextItemId", w.ItemId }, { "contextName", w.Name }, { "isWorkspaceContext", true },
                                { "componentItemId", l.ComponentId }, { "componentName", w.Components.TryGetValue(l.ComponentId, out string n) ? n : l.ComponentId },
                                { "sandboxPath", sandbox },
                            });
                        }
                    }
                });
            return stopped.Count == 0 ? null : new Dictionary<string, object> { { "cancelled", true }, { "outOfSyncShares", stopped } };
        }

        // Pending local changes stop a deliver or an accept when the handler says "cancel": a
        // deliver's in the daemon's sandboxes, an accept's in every registered sandbox that loads an
        // accepting workspace (whichever daemon the accept was handed to).
        static bool PendingChanges(ICollection<string> acceptingWorkspaces = null)
        {
            foreach (string sandbox in acceptingWorkspaces == null ? AllSandboxes() : RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
            {
                Sandbox sb = ReadSandbox(sandbox);
                if (sb.Components.Any(l => (acceptingWorkspaces == null || acceptingWorkspaces.Contains(l.WorkspaceId)) && LocalChanges(sandbox, sb, l).Count > 0)) return true;
            }
            return false;
        }

        static object Deliver(Dictionary<string, List<string>> p)
        {
            var outOfSync = HandleOutOfSync(p);
            if (outOfSync != null) return outOfSync;
            var pending = Objects(p, "pendingChangesDilemmaHandler").FirstOrDefault();
            if (Instruction(pending, "pendingChangesInstruction", "cancel") && PendingChanges())
            {
                return new Dictionary<string, object> { { "cancelled", true }, { "delivered", new List<string>() } };
            }
            // A file the change sets change that another user holds a lock on in the target stops
            // the deliver (answering those locks); the user's own locks there are given up where
            // the request asks to release them. Baselines named are entered in the target only once
            // the deliver goes ahead.
            var delivered = new List<string>();
            var enter = new List<Tuple<List<string>, Workspace>>();
            List<Dictionary<string, object>> held = null;
            var released = new List<LockEntry>();
            UpdateStore(s =>
            {
                var moves = new List<Tuple<Workspace, Workspace, string>>();
                foreach (var d in Objects(p, "deliverChangeSetsOrBaselines").Concat(Objects(p, "deliverWorkspaces")).Concat(Objects(p, "deliverComponents")))
                {
                    var source = Ws(s, Obj(d, "sourceWorkspace"));
                    var target = Obj(d, "targetWorkspace") != null ? Ws(s, Obj(d, "targetWorkspace"))
                        : Ws(s, new Dictionary<string, object> { { "repositoryUrl", source.RepositoryUrl }, { "workspaceItemId", source.FlowTargetId } });
                    var ids = Strs(d, "changeSetItemIds");
                    var comps = Strs(d, "componentItemIds");
                    var baselines = Strs(d, "baselineItemIds");
                    bool all = ids.Count == 0 && baselines.Count == 0;
                    if (all) baselines = FlowingBaselines(source, target, comps);
                    ids.AddRange(BaselineHistory(source).Where(e => baselines.Contains(Str(Obj(e, "baseline"), "itemId"))).SelectMany(e => Strs(e, "changeSetItemIds")));
                    if (baselines.Count > 0) enter.Add(Tuple.Create(baselines, target));
                    foreach (string cs in source.ChangeSets.ToList())
                    {
                        if (!all && !ids.Contains(cs)) continue;
                        if (comps.Count > 0 && !comps.Contains(s.ChangeSets[cs].ComponentId)) continue;
                        moves.Add(Tuple.Create(source, target, cs));
                    }
                }
                Func<LockEntry, bool> onDelivered = x => moves.Any(m => m.Item2.ItemId == x.WorkspaceId && !m.Item2.ChangeSets.Contains(m.Item3)
                    && s.ChangeSets[m.Item3].ComponentId == x.ComponentId && s.ChangeSets[m.Item3].Changes.Any(c => c.ItemId == x.VersionableId));
                var others = s.Locks.Where(x => onDelivered(x) && x.ContributorId != MyContributorId(x.RepositoryUrl)).ToList();
                if (others.Count > 0) { held = LockReports(s, others); return; }
                if (Flag(p, "autoReleaseLocks")) released = s.Locks.Where(onDelivered).ToList();
                s.Locks.RemoveAll(released.Contains);
                foreach (var m in moves)
                {
                    Workspace source = m.Item1, target = m.Item2;
                    string cs = m.Item3;
                    if (target.ChangeSets.Contains(cs)) continue;
                    if (s.ChangeSets[cs].Active) { s.ChangeSets[cs].Active = false; s.ChangeSets[cs].Touch(); }
                    target.ChangeSets.Add(cs);
                    target.Components[s.ChangeSets[cs].ComponentId] = source.Components.TryGetValue(s.ChangeSets[cs].ComponentId, out string n) ? n : s.ChangeSets[cs].ComponentId;
                    delivered.Add(cs);
                }
            });
            if (held != null) return new Dictionary<string, object> { { "cancelled", true }, { "delivered", delivered }, { "locksWereHeld", held } };
            ChangeSetsOnServer(delivered);
            foreach (var e in enter) EnterBaselines(e.Item1, e.Item2);
            foreach (string sandbox in AllSandboxes()) UpdateSandbox(sandbox, sb => sb.Current.Clear());
            UnlockOnServer(released);
            if (released.Count > 0) Notify("LockedResourcesDTORefreshNotification", null, null);
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "delivered", delivered }, { "locksWereHeld", new List<object>() } };
        }

        static object Accept(Dictionary<string, List<string>> p)
        {
            var outOfSync = HandleOutOfSync(p);
            if (outOfSync != null) return outOfSync;
            var pending = Objects(p, "pendingChangesDilemmaHandler").FirstOrDefault();
            var accepting = Objects(p, "workspaceAcceptDetailed").Concat(Objects(p, "workspaceAccept")).Select(a => Str(Obj(a, "workspace"), "workspaceItemId")).ToList();
            if (Instruction(pending, "pendingChangesInstruction", "cancel") && PendingChanges(accepting))
            {
                return new Dictionary<string, object> { { "cancelled", true }, { "accepted", new List<string>() } };
            }
            var accepted = new List<string>();
            var touched = new List<Workspace>();
            var joined = new List<Tuple<Workspace, List<string>, Workspace>>();
            UpdateStore(s =>
            {
                foreach (var a in Objects(p, "workspaceAcceptDetailed").Concat(Objects(p, "workspaceAccept")))
                {
                    var w = Ws(s, Obj(a, "workspace"));
                    var source = Obj(a, "sourceWorkspace") != null ? Ws(s, Obj(a, "sourceWorkspace"))
                        : Ws(s, new Dictionary<string, object> { { "repositoryUrl", w.RepositoryUrl }, { "workspaceItemId", w.FlowTargetId } });
                    var ids = Strs(a, "changeSetItemIds");
                    var comps = Strs(a, "componentItemIds");
                    var baselines = Strs(a, "baselineItemIds");
                    bool all = ids.Count == 0 && baselines.Count == 0;
                    var joining = all || comps.Count > 0 ? NewInTarget(w, source, comps) : new List<string>();
                    foreach (string c in joining) w.Components[c] = source.Components[c];
                    if (joining.Count > 0) joined.Add(Tuple.Create(w, joining, source));
                    if (all) baselines = FlowingBaselines(source, w, comps);
                    ids.AddRange(EnterBaselines(baselines, w));
                    foreach (string cs in source.ChangeSets)
                    {
                        if ((!all && !ids.Contains(cs)) || w.ChangeSets.Contains(cs)) continue;
                        if (comps.Count > 0 && !(s.ChangeSets.TryGetValue(cs, out var taken) && comps.Contains(taken.ComponentId))) continue;
                        AddAccepted(s, w, source, cs);
                        accepted.Add(cs);
                    }
                    touched.Add(w);
                }
            });
            Store st = ReadStore();
            foreach (string sandbox in RegisteredSandboxes())
                UpdateSandbox(sandbox, sb =>
                {
                    foreach (var l in sb.Components.Where(x => touched.Any(w => w.ItemId == x.WorkspaceId)))
                        foreach (string csId in accepted)
                            if (st.ChangeSets.TryGetValue(csId, out var cs) && cs.ComponentId == l.ComponentId)
                                foreach (var c in cs.Changes)
                                {
                                    string rel = InShare(l, c.Path);
                                    if (rel == null || Conflicted(sandbox, sb, l, csId, c, rel)) continue;
                                    Write64(Full(sandbox, rel), c.After);
                                    if (c.After == null) sb.Base.Remove(rel); else sb.Base[rel] = c.After;
                                    sb.ItemIds[rel] = c.ItemId;
                                }
                    foreach (var l in sb.Components.Where(x => touched.Any(w => w.ItemId == x.WorkspaceId)))
                        l.Known.AddRange(accepted.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == l.ComponentId && !l.Known.Contains(c)));
                });
            foreach (var j in joined) ComponentsOnServer(j.Item1, j.Item2, j.Item3);
            ChangeSetsOnServer(accepted);
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "accepted", accepted } };
        }

        // Moves (and renames) files and folders in the sandbox; what is moved keeps its item ids, so
        // the next sync view and check-in show it as one move to its new path.
        static object Move(Dictionary<string, List<string>> p)
        {
            foreach (var m in Objects(p, "moves"))
            {
                string sandbox = SandboxOf(Str(m, "sandboxPath"));
                string from = Relative(sandbox, Str(m, "source")), to = Relative(sandbox, Str(m, "dest"));
                Directory.CreateDirectory(Path.GetDirectoryName(Full(sandbox, to)));
                UpdateSandbox(sandbox, sb => MoveOnDisk(sandbox, sb, from, to));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // Renames a workspace, changes its owner (on its server too, WorkspaceChanges.cs), lock
        // patterns, flow targets (added with their direction and component scope, removed, the
        // current one), its components (added, created, from a seed workspace with the seed's
        // change sets of them, or removed; on its server too) and its component hierarchy; answers
        // the workspace as it stands afterwards and the components it created.
        static object PutWorkspace(Dictionary<string, List<string>> p)
        {
            Workspace w = null;
            var before = new List<string>();
            var change = Objects(p, "componentHierarchyChanges").FirstOrDefault();
            var components = Objs(Objects(p, "configurationChanges").FirstOrDefault(), "components");
            UpdateStore(s =>
            {
                w = Ws(s, Objects(p, "workspace").FirstOrDefault());
                before.AddRange(w.Components.Keys);
                if (One(p, "name") != null) w.Name = One(p, "name");
                if (One(p, "exclusiveFileLockPatterns") != null) w.ExclusiveFileLockPatterns = One(p, "exclusiveFileLockPatterns");
                if (One(p, "description") != null) w.Description = One(p, "description");
                PutOwner(w, p);
                var scope = Objects(p, "readScope").FirstOrDefault();
                if (Str(scope, "scope") != null) { w.ReadScope = Str(scope, "scope"); w.ReadScopeDefersTo = Str(scope, "defer_to"); }
                foreach (var f in Objects(p, "flowTargets"))
                {
                    string t = Str(Obj(f, "workspace"), "workspaceItemId");
                    w.FlowTargets[t] = Str(f, "flowDirection") ?? (w.FlowTargets.TryGetValue(t, out string dir) ? dir : "incoming_outgoing");
                    if (f.TryGetValue("scopedComponentItemIds", out object scoped) && scoped != null) w.FlowScopes[t] = Strs(f, "scopedComponentItemIds");
                }
                foreach (var f in Objects(p, "flowTargetsToRemove"))
                {
                    w.FlowTargets.Remove(Str(f, "workspaceItemId"));
                    w.FlowScopes.Remove(Str(f, "workspaceItemId"));
                    if (w.FlowTargetId == Str(f, "workspaceItemId")) w.FlowTargetId = null;
                }
                var current = Objects(p, "currentOutgoingFlowTarget").Concat(Objects(p, "currentIncomingFlowTarget")).FirstOrDefault();
                if (current != null) w.FlowTargetId = Ws(s, current).ItemId;
                foreach (var c in components)
                {
                    string comp = Str(c, "componentItemId"), seed = Str(Obj(c, "seed"), "itemId");
                    if (Str(c, "cmd") == "removeComponent") { w.Components.Remove(comp ?? ""); continue; }
                    comp = comp ?? NewId();
                    w.Components[comp] = w.Components.TryGetValue(comp, out string n) ? n : Str(c, "name") ?? comp;
                    if (seed != null && s.Workspaces.TryGetValue(WsKey(Str(Obj(c, "seed"), "repositoryUrl"), seed), out var from))
                        w.ChangeSets.AddRange(from.ChangeSets.Where(x => s.ChangeSets.TryGetValue(x, out var cs) && cs.ComponentId == comp && !w.ChangeSets.Contains(x)));
                }
                if (components.Count > 0) PutComponentsOnServer(w, components);
                string parent = Str(change, "parentComponentUuid");
                if (parent == null) return;
                if (!w.Subcomponents.TryGetValue(parent, out var subs)) w.Subcomponents[parent] = subs = new List<string>();
                foreach (string c in Strs(change, "subcomponentsToAddUuids")) if (!subs.Contains(c)) subs.Add(c);
                subs.RemoveAll(Strs(change, "subcomponentsToRemoveUuids").Contains);
            });
            if (Str(change, "parentComponentUuid") != null) SubcomponentInfoOnServer(w, Str(change, "parentComponentUuid"));
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "workspace", WorkspaceDetails(w, true, true, true, false) }, { "componentsCreated", ComponentsCreated(w, before, components) } };
        }

        const string ScmService = "com.ibm.team.scm.common.internal.rest.IScmRestService";

        // The component changes of a put made on the workspace's server as well; the components it
        // then lists (with the ids and names it gave new ones) are the workspace's.
        static void PutComponentsOnServer(Workspace w, List<Dictionary<string, object>> changes)
        {
            var now = Obj(ServerWorkspace(w), "workspace");
            if (now == null) return;
            var form = new StringBuilder(Form("itemId", w.ItemId, "stateId", Str(now, "stateId")));
            foreach (var c in changes)
                form.Append('&').Append(Form("components", Json.Serialize(new Dictionary<string, object> { { "cmd", Str(c, "cmd") }, { "componentItemId", Str(c, "componentItemId") },
                    { "name", Str(c, "name") }, { "seed", Str(Obj(c, "seed"), "itemTypeId") }, { "seedItemId", Str(Obj(c, "seed"), "itemId") } })));
            var after = ServerValue(w.RepositoryUrl, "POST", ScmService + "/PutWorkspace", form.ToString());
            if (after != null)
                w.Components = Objs(after, "components").ToDictionary(c => Str(c, "itemId"), c => w.Components.TryGetValue(Str(c, "itemId"), out string n) && n != Str(c, "itemId") ? n : Str(c, "name"));
        }

        // A new workspace or stream, made on the login's server too (whose item id it then has); a
        // seed's components and change sets are copied into it.
        static object CreateWorkspace(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            bool stream = Flag(p, "isStream");
            var onServer = Obj(ServerValue(repo, "POST", ScmService + "/Workspace", Form("name", One(p, "name"), "description", One(p, "description"),
                "isStream", stream ? "true" : "false", "processAreaId", One(p, "processAreaId"), "processAreaType", One(p, "processAreaType"))), "workspace");
            string id = Str(onServer, "itemId") ?? NewId();
            Workspace w = null;
            UpdateStore(s =>
            {
                w = Ws(s, new Dictionary<string, object> { { "repositoryUrl", repo }, { "workspaceItemId", id } });
                w.Name = One(p, "name");
                w.Description = One(p, "description");
                w.Stream = stream;
                w.ReadScope = Str(Objects(p, "readScope").FirstOrDefault(), "scope");
                w.ReadScopeDefersTo = Str(Objects(p, "readScope").FirstOrDefault(), "defer_to");
                w.ExclusiveFileLockPatterns = One(p, "autoFileLockPatterns");
                var seed = Objects(p, "seed").FirstOrDefault();
                if (seed == null) return;
                var from = Ws(s, seed);
                foreach (var c in from.Components) w.Components[c.Key] = c.Value;
                w.ChangeSets.AddRange(from.ChangeSets);
            });
            return WorkspaceDetails(w, false, false, false, false);
        }

        // The workspaces asked for as they are kept, each with what is asked of it; one neither the
        // store nor its server knows is answered as an error.
        static object GetWorkspaceDetails(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var found = Objects(p, "workspaces").Select(a => new { a, w = HeldWs(s, Obj(a, "workspace")) }).ToList();
            return new Dictionary<string, object> { { "workspaceDetails", found.Where(x => x.w != null).Select(x => (object)WorkspaceDetails(x.w,
                Flag(x.a, "includeComponents"), Flag(x.a, "includeComponentHierarchy"), Flag(x.a, "includeFlowTargets"), Flag(x.a, "includeSandboxSubfolder"))).ToList() },
                { "errors", found.Where(x => x.w == null).Select(x => (object)WorkspaceDetailsError(Obj(x.a, "workspace"))).ToList() } };
        }

        // A workspace's details: name, description, whether it is a stream, its owner, its read
        // scope (and the item it defers to), its lock patterns and, as asked, its components (with
        // their owners, read scopes and whether each is at its baseline), component hierarchy, flow
        // targets (the current one first, each with its component scope) and load subfolder.
        static Dictionary<string, object> WorkspaceDetails(Workspace w, bool components, bool hierarchies, bool flows, bool subfolder)
        {
            const string core = "com.ibm.team.filesystem.rest.client.core:";
            Func<string, List<string>, Dictionary<string, object>> tree = null;
            tree = (c, path) => Typed(core + "ComponentHierarchyDTO", new Dictionary<string, object>
            {
                { "componentItemId", c }, { "name", w.Components.TryGetValue(c, out string n) ? n : c }, { "accessible", true },
                { "inWorkspace", w.Components.ContainsKey(c) }, { "inCycle", path.Contains(c) }, { "ancestorPath", path },
                { "subcomponents", path.Contains(c) || !w.Subcomponents.TryGetValue(c, out var subs) ? new List<object>()
                    : subs.Select(x => (object)tree(x, path.Concat(new[] { c }).ToList())).ToList() },
            });
            var d = new Dictionary<string, object>
            {
                { "itemId", w.ItemId }, { "name", w.Name }, { "description", w.Description }, { "repositoryURL", w.RepositoryUrl }, { "repositoryId", RepositoryId(w.RepositoryUrl) },
                { "stream", w.Stream }, { "readScope", ReadScopeDto(w.ReadScope, w.ReadScopeDefersTo) },
                { "owner", w.Owner }, { "exclusiveFileLockPatterns", w.ExclusiveFileLockPatterns },
            };
            if (components)
            {
                var onServer = ComponentsOnServer(w);
                d["components"] = w.Components.Select(c => (object)Typed(core + "WorkspaceComponentDTO", WithOwner(new Dictionary<string, object>
                {
                    { "itemId", c.Key }, { "name", c.Value }, { "rootFolder", c.Value }, { "baseline", ComponentBaseline(w, c.Key) }, { "atBaseline", AtBaseline(w, c.Key) },
                }, w, onServer))).ToList();
            }
            if (hierarchies)
                d["componentHierarchies"] = w.Components.Keys.Where(c => !w.Subcomponents.Values.Any(l => l.Contains(c))).Select(c => (object)tree(c, new List<string>())).ToList();
            if (flows)
                d["flowEntries"] = new[] { w.FlowTargetId }.Concat(w.FlowTargets.Keys).Where(x => x != null).Distinct().Select(t =>
                {
                    // This stub keeps a single target, FlowTargetId, and reports it as current and
                    // default in both directions; the real workspace keeps its incoming and
                    // outgoing targets apart, which is why the DTO has separate fields for each.
                    string dir = w.FlowTargets.TryGetValue(t, out string x) ? x : "incoming_outgoing";
                    return (object)Typed(core + "WorkspaceFlowEntryDTO", new Dictionary<string, object>
                    {
                        { "workspaceItemId", t }, { "repositoryURL", w.RepositoryUrl }, { "repositoryId", RepositoryId(w.RepositoryUrl) },
                        { "incomingFlow", dir.StartsWith("incoming") }, { "outgoingFlow", dir.EndsWith("outgoing") },
                        { "currentIncomingFlow", t == w.FlowTargetId }, { "currentOutgoingFlow", t == w.FlowTargetId },
                        { "defaultIncomingFlow", t == w.FlowTargetId }, { "defaultOutgoingFlow", t == w.FlowTargetId },
                        { "scopedComponentItemIds", w.FlowScopes.TryGetValue(t, out var scope) ? scope : new List<string>() },
                    });
                }).ToList();
            if (subfolder)
            {
                d["sandboxSubfolder"] = w.SandboxSubfolder;
                d["useDefaultSandboxSubfolder"] = w.SandboxSubfolder == null;
            }
            return Typed(core + "WorkspaceDetailsDTO", d);
        }

        // The locks named are taken (or given up) by the current user, in the daemon's locks and on
        // the lock's repository server (with the stand-ins' own requests Lock and Unlock: the client
        // has none that changes a lock there); a lock another user holds, or a file to lock that
        // the stream has changes to that its source workspace lacks, stops where the handler says
        // "cancel" (the latter answered where the sandboxes hold the file).
        static object LockOrUnlock(Dictionary<string, List<string>> p, bool lockIt)
        {
            var handler = Objects(p, "lockDilemmaHandler").FirstOrDefault();
            var notOwned = new List<Dictionary<string, object>>();
            var done = new List<Dictionary<string, object>>();
            var incoming = new List<LockEntry>();
            UpdateStore(s =>
            {
                foreach (var l in Objects(p, "locks"))
                {
                    string me = MyContributorId(Str(Obj(l, "workspace"), "repositoryUrl"));
                    var e = new LockEntry
                    {
                        RepositoryUrl = Str(Obj(l, "workspace"), "repositoryUrl"),
                        WorkspaceId = Str(Obj(l, "workspace"), "workspaceItemId"),
                        ComponentId = Str(l, "componentItemId"),
                        VersionableId = Str(Obj(l, "versionable"), "itemId"),
                        ContributorId = lockIt ? me : (Str(l, "contributorItemId") ?? me),
                    };
                    var held = s.Locks.FirstOrDefault(x => x.WorkspaceId == e.WorkspaceId && x.ComponentId == e.ComponentId && x.VersionableId == e.VersionableId);
                    var dto = LockDto(e);
                    if (held != null && held.ContributorId != me && !Instruction(handler, "currentUserDoesntOwnLock", "continue"))
                    {
                        notOwned.Add(LockEntryDto(held));
                        continue;
                    }
                    var source = Obj(l, "sourceWorkspace");
                    if (lockIt && source != null && !Instruction(handler, "incomingChangeAffectsFileToLock", "continue") && Ws(s, Obj(l, "workspace")).ChangeSets.Except(Ws(s, source).ChangeSets)
                        .Any(cs => s.ChangeSets.TryGetValue(cs, out var x) && x.Changes.Any(c => c.ItemId == e.VersionableId)))
                    {
                        incoming.Add(new LockEntry { WorkspaceId = Str(source, "workspaceItemId"), ComponentId = e.ComponentId, VersionableId = e.VersionableId });
                        continue;
                    }
                    if (lockIt) { if (held == null) s.Locks.Add(e); }
                    else if (held != null) s.Locks.Remove(held);
                    done.Add(dto);
                }
            });
            foreach (var e in done)
                ServerText((string)e["repositoryUrl"], "POST", "service/" + DaemonStoreService + (lockIt ? "/Lock" : "/Unlock"), Form("streamItemId", (string)e["workspaceItemId"],
                    "componentItemId", (string)e["componentItemId"], "versionableItemId", (string)e["versionableItemId"]));
            Notify("LockedResourcesDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", notOwned.Count > 0 || incoming.Count > 0 }, { "currentUserDoesntOwnLocks", notOwned }, { lockIt ? "locked" : "unlocked", done },
                { "incomingChangesToLockedFiles", incoming.SelectMany(e => SandboxShareables(e.WorkspaceId, e.ComponentId, e.VersionableId)).ToList() } };
        }

        // A lock as LockEntryDTO reads it (a lock the current user doesn't hold).
        static Dictionary<string, object> LockEntryDto(LockEntry e)
        {
            return new Dictionary<string, object> { { "versionableItemId", e.VersionableId }, { "componentItemId", e.ComponentId }, { "workspaceItemId", e.WorkspaceId } };
        }

        static Dictionary<string, object> LockDto(LockEntry e)
        {
            return new Dictionary<string, object> { { "repositoryUrl", e.RepositoryUrl }, { "workspaceItemId", e.WorkspaceId }, { "componentItemId", e.ComponentId }, { "versionableItemId", e.VersionableId }, { "ownerContributorItemId", e.ContributorId } };
        }

        // The user the daemon is logged in as to the repository (any, when it is not logged in there).
        static string Me(string repositoryUrl)
        {
            return logins.TryGetValue(repositoryUrl ?? "", out string user) ? user : logins.Values.FirstOrDefault();
        }

        // The current user's locks and the others' ones, by stream and component, with the
        // contributors holding them and where the sandboxes hold the locked files.
        static object LockedResources()
        {
            Store s = ReadStore();
            return new Dictionary<string, object>
            {
                { "userLocks", LockReports(s, s.Locks.Where(l => l.ContributorId == MyContributorId(l.RepositoryUrl))) },
                { "teamLocks", LockReports(s, s.Locks.Where(l => l.ContributorId != MyContributorId(l.RepositoryUrl))) },
                { "owners", LockOwners(s.Locks) }, { "lockedShareables", LockedShareables(s.Locks) },
            };
        }

        // A change set with its repository, the time of its last change (also as the date it shows) and its
        // author's name and item id as the login's server names the contributor. Paths of its
        // changes: relative to the component, or, given the root the component is loaded at, as the
        // client compares them (sandbox-relative with a leading '/').
        static Dictionary<string, object> ChangeSetDto(Store s, string id, string root = null)
        {
            var cs = s.ChangeSets[id];
            var author = Contributor(cs.RepositoryUrl, cs.Author);
            var states = ServerChanges(cs.RepositoryUrl, cs.Changes.Count == 0 ? null : id);
            return new Dictionary<string, object>
            {
                { "changeSetItemId", cs.ItemId }, { "componentItemId", cs.ComponentId }, { "changeSetComment", cs.Comment },
                { "authorContributorItemId", Str(author, "itemId") ?? cs.Author }, { "authorContributorName", Str(author, "name") ?? cs.Author }, { "isActive", cs.Active },
                { "lastChangeDate", cs.LastChange() }, { "lastChangeFormattedDate", FormattedDate(cs.LastChange()) }, { "repositoryUrl", cs.RepositoryUrl }, { "repositoryId", RepositoryId(cs.RepositoryUrl) },
                { "workItems", (cs.WorkItems ?? new List<string>()).Select(w => WorkItemSync(s, w)).ToList() }, { "oslcLinks", ChangeRequestLinks(cs) },
                { "changes", new List<object> { new Dictionary<string, object> { { "path", "" }, { "changes", WithMoves(cs.Changes).Select(m => ChangeDto(cs, m.Item1, m.Item2, root, states)).ToList() } } } },
            };
        }

        // The work items asked for (and those linked to the change sets asked for), each with the
        // change sets linked to it (their authors named as ChangeSetDto names them; the time of their
        // last change as their date).
        static object WorkItemHierarchy(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var workItems = Objects(p, "workItems").Select(x => Str(x, "workItemId")).ToList();
            foreach (var c in Objects(p, "changeSets"))
                if (s.ChangeSets.TryGetValue(Str(c, "changeSetItemId") ?? "", out var cs)) workItems.AddRange(cs.WorkItems ?? new List<string>());
            var nodes = workItems.Where(x => x != null).Distinct().Select(wi => (object)Typed("com.ibm.team.filesystem.workitems.hierarchy:WorkItemHierarchyNodeDTO", new Dictionary<string, object>
            {
                { "workItem", HierarchyWorkItem(s, wi) }, { "children", new List<object>() },
                { "changeSets", s.ChangeSets.Values.Where(cs => cs.WorkItems != null && cs.WorkItems.Contains(wi)).Select(cs => new Dictionary<string, object>
                {
                    { "itemId", cs.ItemId }, { "comment", cs.Comment }, { "author", new Dictionary<string, object> { { "fullName", Str(Contributor(cs.RepositoryUrl, cs.Author), "name") ?? cs.Author } } },
                    { "lastChangeDate", cs.LastChange() },
                    { "component", new Dictionary<string, object> { { "itemId", cs.ComponentId }, { "name", ComponentName(s, cs.ComponentId) ?? cs.ComponentId } } },
                }).ToList() },
            })).ToList();
            return new Dictionary<string, object> { { "changeSets", new List<object>() }, { "children", nodes } };
        }

        // A work item of the hierarchy: its number and summary as read when it was linked.
        static Dictionary<string, object> HierarchyWorkItem(Store s, string workItemItemId)
        {
            var known = WorkItemSync(s, workItemItemId);
            string label = known.TryGetValue("label", out object l) ? (string)l : null;
            return new Dictionary<string, object> { { "itemId", workItemItemId }, { "id", known.TryGetValue("id", out object id) ? id : 0 },
                { "summary", label == null ? null : label.Substring(label.IndexOf(':') + 1).Trim() } };
        }

        static object SyncView()
        {
            AutoCheckIn();
            Store s = ReadStore();
            var workspaces = new List<Dictionary<string, object>>();
            foreach (string sandbox in AllSandboxes())
            {
                Sandbox sb = WithNewIds(sandbox);
                foreach (var group in sb.Components.GroupBy(l => WsKey(l.RepositoryUrl, l.WorkspaceId)))
                {
                    if (!s.Workspaces.TryGetValue(group.Key, out var w)) continue;
                    s.Workspaces.TryGetValue(WsKey(w.RepositoryUrl, w.FlowTargetId), out var target);
                    var comps = new List<Dictionary<string, object>>();
                    var mine = BaselineHistory(w);
                    var theirs = BaselineHistory(target);
                    string targetType = target == null ? null : target.Stream ? "stream" : "workspace";
                    foreach (var l in group)
                    {
                        var outgoing = w.ChangeSets.Where(c => s.ChangeSets.ContainsKey(c) && s.ChangeSets[c].ComponentId == l.ComponentId && (target == null || !target.ChangeSets.Contains(c))).ToList();
                        var incoming = target == null ? new List<string>() : target.ChangeSets.Where(c => s.ChangeSets.ContainsKey(c) && s.ChangeSets[c].ComponentId == l.ComponentId && !w.ChangeSets.Contains(c)).ToList();
                        var local = LocalChanges(sandbox, sb, l);
                        comps.Add(new Dictionary<string, object>
                        {
                            { "componentItemId", l.ComponentId }, { "componentName", w.Components.TryGetValue(l.ComponentId, out string n) ? n : l.ComponentId },
                            { "loaded", true }, { "local", true },
                            { "currentOutgoingChangeSetItemId", sb.Current.TryGetValue(l.ComponentId, out string cur) ? cur : null },
                            { "outgoingChangeSetsAfterBasis", outgoing.Select(c => ChangeSetDto(s, c, l.Root)).ToList() },
                            { "incomingChangeSetsAfterBasis", incoming.Select(c => ChangeSetDto(s, c, l.Root)).ToList() },
                            { "suspended", SuspendedOf(s, w, l.ComponentId) },
                            { "targetIncomingWorkspaceItemId", w.FlowTargetId }, { "targetOutgoingWorkspaceItemId", w.FlowTargetId },
                            { "targetIncomingWorkspaceName", target?.Name }, { "targetOutgoingWorkspaceName", target?.Name },
                            { "targetIncomingRepositoryUrl", w.RepositoryUrl }, { "targetOutgoingRepositoryUrl", w.RepositoryUrl },
                            { "targetIncomingRepositoryId", RepositoryId(w.RepositoryUrl) }, { "targetOutgoingRepositoryId", RepositoryId(w.RepositoryUrl) },
                            { "isTargetIncomingStream", target != null && target.Stream }, { "isTargetOutgoingStream", target != null && target.Stream },
                            { "localRemovedType", !w.Components.ContainsKey(l.ComponentId) },
                            { "outgoingBaselines", SyncBaselines(s, mine, theirs, l.ComponentId, l.Root) }, { "incomingBaselines", SyncBaselines(s, theirs, mine, l.ComponentId, l.Root) },
                            { "unresolved", local.Count == 0 ? new List<object>() : new List<object> { new Dictionary<string, object> {
                                { "path", "/" + l.Root }, { "sandboxPath", sandbox },
                                { "localChanges", WithMoves(local).Select(m => new Dictionary<string, object> {
                                    { "path", "/" + m.Item1.Path }, { "sandboxPath", sandbox }, { "name", Path.GetFileName(m.Item1.Path) },
                                    { "targetVersionableItemId", m.Item1.ItemId }, { "targetVersionableStateId", TargetState(l, m) }, { "versionableItemType", "file" },
                                    { "moveType", m.Item2 != null }, { "originalPath", m.Item2 == null ? null : "/" + m.Item2.Path },
                                    { "additionType", m.Item1.Before == null && m.Item2 == null }, { "deletionType", m.Item1.After == null },
                                    { "contentType", (m.Item2 ?? m.Item1).Before != null && m.Item1.After != null && (m.Item2 ?? m.Item1).Before != m.Item1.After } }).ToList() } } } },
                        });
                        AddConflicts(sandbox, sb, l, comps[comps.Count - 1]);
                        comps[comps.Count - 1]["currentPatch"] = CurrentPatchOf(l.WorkspaceId, l.ComponentId) ?? PendingPatchOf(sandbox, l);
                        ComponentState(s, w, target, mine, theirs, comps[comps.Count - 1]);
                    }
                    comps.AddRange(NotLoaded(s, w, target, mine, theirs, group.Select(l => l.ComponentId).ToList()));
                    workspaces.Add(new Dictionary<string, object>
                    {
                        { "repositoryUrl", w.RepositoryUrl }, { "repositoryId", RepositoryId(w.RepositoryUrl) }, { "workspaceItemId", w.ItemId }, { "workspaceName", w.Name }, { "stream", w.Stream },
                        { "repositoryLoggedIn", logins.ContainsKey(w.RepositoryUrl ?? "") }, { "components", comps },
                        { "targetIncomingWorkspaceItemId", w.FlowTargetId }, { "targetIncomingWorkspaceName", target?.Name }, { "targetIncomingRepositoryUrl", w.RepositoryUrl },
                        { "targetOutgoingWorkspaceItemId", w.FlowTargetId }, { "targetOutgoingWorkspaceName", target?.Name }, { "targetOutgoingRepositoryUrl", w.RepositoryUrl },
                        { "targetIncomingWorkspaceType", targetType }, { "targetOutgoingWorkspaceType", targetType },
                    });
                }
            }
            return new Dictionary<string, object> { { "id", ++syncViewSeq }, { "workspaces", workspaces }, { "sandboxPaths", AllSandboxes().ToList() } };
        }

        static object SyncStatus()
        {
            var view = (Dictionary<string, object>)SyncView();
            int incoming = 0, outgoing = 0, local = 0, incomingBaselines = 0, outgoingBaselines = 0, componentChanges = 0;
            foreach (Dictionary<string, object> w in (List<Dictionary<string, object>>)view["workspaces"])
                foreach (Dictionary<string, object> c in (List<Dictionary<string, object>>)w["components"])
                {
                    incoming += ((System.Collections.ICollection)c["incomingChangeSetsAfterBasis"]).Count;
                    outgoing += ((System.Collections.ICollection)c["outgoingChangeSetsAfterBasis"]).Count;
                    incomingBaselines += ((System.Collections.ICollection)c["incomingBaselines"]).Count;
                    outgoingBaselines += ((System.Collections.ICollection)c["outgoingBaselines"]).Count;
                    if (new[] { "localAddedType", "localRemovedType", "targetAddedType", "targetRemovedType" }.Any(k => (bool)c[k])) componentChanges++;
                    foreach (Dictionary<string, object> f in (List<object>)c["unresolved"]) local += ((System.Collections.ICollection)f["localChanges"]).Count;
                }
            // Collisions are always reported as 0 by this stub, while the real daemon counts them.
            return new Dictionary<string, object> { { "nIncoming", incoming }, { "nOutgoing", outgoing }, { "nLocal", local }, { "nConflict", ConflictCount(view) }, { "nCollision", 0 },
                { "nIncomingBaselines", incomingBaselines }, { "nOutgoingBaselines", outgoingBaselines }, { "nComponentChanges", componentChanges } };
        }

        // The sync view's description: one item per workspace of the sandboxes, with its flow
        // target's name.
        static object SyncDescription()
        {
            Store s = ReadStore();
            var items = new List<object>();
            foreach (string key in AllSandboxes().SelectMany(x => ReadSandbox(x).Components.Select(l => WsKey(l.RepositoryUrl, l.WorkspaceId))).Distinct())
                if (s.Workspaces.TryGetValue(key, out var w))
                {
                    s.Workspaces.TryGetValue(WsKey(w.RepositoryUrl, w.FlowTargetId), out var target);
                    items.Add(new Dictionary<string, object> { { "category", "workspace" }, { "value", target == null ? w.Name : w.Name + " -> " + target.Name } });
                }
            return new Dictionary<string, object> { { "items", items } };
        }
    }
}
