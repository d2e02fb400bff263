/*
 * Exercises the client foundation pieces with xUnit: the operation runner's progress reporting,
 * result hand-off and exception handling, the preference file round trip, the simple cache, and
 * cancelling a web-service call made through an invocation proxy. Parallel test runs are disabled
 * for the whole assembly, so tests that touch shared state, such as the current preferences kept
 * by file name, run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.service.cachemanager;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    public class FoundationTests
    {
        /// <summary>
        /// Viewer that records every reported percentage and whether Finish was called; the list is
        /// locked because progress may arrive from a thread other than the test's.
        /// </summary>
        private class RecordingViewer : IProgressViewer
        {
            public readonly List<double> Progress = new List<double>();
            public bool Finished;

            public void ShowUnhandledException(string exceptionMessage, Exception e) { }
            public void Show(bool blocking, EventHandler cancelHandler) { }
            public void Start() { }
            public void ProgressChanged(double progressPercentage, string task, string subTask) { lock (Progress) Progress.Add(progressPercentage); }
            public void Finish(bool cancelled) { Finished = true; }
        }

        [Fact]
        public void OperationRunnerReportsProgressAndHandsOnTheResult()
        {
            var viewer = new RecordingViewer();
            var runner = new OperationRunner<string, int>(viewer);
            // The result comes back through the completion callback, so the test waits on this
            // event, which the callback sets after storing the result.
            var done = new ManualResetEvent(false);
            int result = 0;
            runner.Run((arg, monitor) =>
            {
                // Four units of work in two steps of two: after the first step the viewer should
                // see 50 (2 of 4), and the last value it sees should be 100.
                monitor.BeginWork("count", 4);
                monitor.Worked(2);
                monitor.Worked(2);
                monitor.Done();
                return arg.Length;
            }, "four", (arg, r, canceled, e) => { result = r; done.Set(); });
            // A five-second limit makes a callback that never fires fail the test instead of
            // hanging it.
            Assert.True(done.WaitOne(5000));
            Assert.Equal(4, result);
            Assert.Contains(50.0, viewer.Progress);
            Assert.Equal(100.0, viewer.Progress[viewer.Progress.Count - 1]);
            Assert.True(viewer.Finished);
        }

        [Fact]
        public void BlockingRunReturnsTheResultOrThrowsWhenAsked()
        {
            // With IsBlocking set, Run hands back the operation's result directly, here "x"
            // followed by "!".
            var runner = new OperationRunner<string, string>(new RecordingViewer()) { IsBlocking = true };
            Exception seen = null;
            Assert.Equal("x!", runner.Run((arg, m) => arg + "!", "x", null));
            // By default an exception thrown by the operation reaches the completion callback as
            // its last argument instead of leaving Run.
            runner.Run((arg, m) => { throw new InvalidOperationException("bad"); }, "x", (a, r, c, e) => seen = e);
            Assert.IsType<InvalidOperationException>(seen);
            // With ThrowExceptions on, the same failure is thrown out of Run; no callback is given
            // here.
            runner.ThrowExceptions = true;
            Assert.Throws<InvalidOperationException>(() => runner.Run((arg, m) => { throw new InvalidOperationException("bad"); }, "x", null));
        }

        [Fact]
        public void PreferenceFileIsWrittenAndReadBack()
        {
            // GetCurrentPreferences gives a shared instance for the file name; the reload below
            // replaces it with a fresh read, so the reloaded object differs from prefs yet is what
            // GetCurrentPreferences then returns.
            UserPreferences prefs = UserPreferences.GetCurrentPreferences("test.prefs");
            UserPreferences.SetPreference(prefs, "compare", "tool", "diff");
            var child = new UserPreference("repository", "r1");
            child.Put("url", "https://host:9443/ccm");
            prefs.AddPreference(child);
            prefs.Save();

            UserPreferences read = UserPreferences.ReloadCurrentPreferences("test.prefs");
            Assert.NotSame(prefs, read);
            Assert.Same(read, UserPreferences.GetCurrentPreferences("test.prefs"));
            Assert.Equal("diff", UserPreferences.GetPreference(read, "compare", "tool", "").Get("tool"));
            Assert.Equal("https://host:9443/ccm", read.GetPreferences("repository", "r1").Get("url"));
            Assert.True(File.Exists(Path.Combine(read.GetPreferencesFolder(), "test.prefs")));
        }

        [Fact]
        public void SimpleCacheHitsMissesAndRejectsANullKey()
        {
            var cache = new SimpleCache<string>();
            // Storing with false leaves an existing entry alone, so the second store of 2 is
            // ignored; storing with true overwrites, so 3 replaces 1.
            cache.StoreObject("a", 1, false);
            cache.StoreObject("a", 2, false);
            Assert.Equal(1, cache.GetObject("a"));
            cache.StoreObject("a", 3, true);
            // RemoveObject returns the removed value, after which a lookup yields null; a null key
            // throws instead.
            Assert.Equal(3, cache.RemoveObject("a"));
            Assert.Null(cache.GetObject("a"));
            Assert.Throws<TeamFoundationException>(() => cache.GetObject(null));
        }

        public interface ISlowService
        {
            string getAnswer(IProgressMonitor monitor);
        }

        /// <summary>
        /// Proxy that only supplies the base URI; the per-call setup and teardown hooks are left
        /// empty.
        /// </summary>
        private class SlowServiceProxy : com.ibm.team.foundation.service.WebRequestInvocationProxy
        {
            private readonly string baseUri;
            public SlowServiceProxy(string baseUri) : base(typeof(ISlowService)) { this.baseUri = baseUri; }
            protected override void InitializeCall(com.ibm.team.foundation.service.RequestState requestState) { }
            protected override void EndCall(com.ibm.team.foundation.service.RequestState requestState) { }
            protected override string GetBaseURI() { return baseUri; }
        }

        /// <summary>
        /// Monitor that only reports cancellation; the flag is volatile because the test thread
        /// sets it while the call's thread reads it.
        /// </summary>
        private class CancelableMonitor : NullProgressMonitor, IProgressMonitor
        {
            public volatile bool Cancel;
            bool IProgressMonitor.Canceled { get { return Cancel; } }
        }

        [Fact]
        public void ARequestToAServerThatDoesNotAnswerEndsWhenItsMonitorIsCancelledLater()
        {
            // A server that takes the request and never answers; the monitor is cancelled after
            // the first half-second check (the check used to run only once).
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, read back from LocalEndpoint to build the
            // URI; the listener never accepts or answers the connection.
            listener.Start();
            try
            {
                var service = (ISlowService)new SlowServiceProxy("http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/").GetTransparentProxy();
                var monitor = new CancelableMonitor();
                var call = System.Threading.Tasks.Task.Run(() => service.getAnswer(monitor));
                // 1.5 seconds spans about three half-second checks, so the call is still waiting
                // when Cancel is set.
                Thread.Sleep(1500);
                monitor.Cancel = true;
                // Task.Exception is an AggregateException, so the cancellation is found as its
                // inner exception.
                Assert.True(((IAsyncResult)call).AsyncWaitHandle.WaitOne(10000));
                Assert.IsType<OperationCanceledException>(call.Exception.InnerException);
            }
            finally
            {
                // Stopping the listener in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
