/*
 * Runs the web host executable and its browser forms, with the test acting as the parent editor
 * over named pipes. Each pipe name joins a fixed prefix with a per-test key. A form test calls
 * Init with the current process id and a fresh key, then writes or reads framed messages through
 * RtcPipeStream: a start marker, a field name, a value and an end marker. The form serves the
 * custom pipe that the editor writes to, and connects as a client to the doc_clicks and
 * pageaction_events pipes that the test serves. Every wait is bounded, so a missing message fails
 * the test instead of hanging it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using com.ibm.team.foundation.core.ipc;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.process.ui.data;
using com.ibm.team.process.webui;
using com.ibm.team.process.webui.winform;
using com.ibm.team.webui.winform.query;
using com.ibm.team.webui.winform.workitem;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// RtcWebuiHost.exe (WinFormsBrowserProgram) and its browser forms (WinFormsBrowserForm,
    /// WorkItemBrowserForm, QueryBrowserForm), run under Mono and Xvfb; the test plays the parent
    /// editor's side of the pipes with RtcPipeStream.
    /// </summary>
    public class WebHostTests
    {
        /// <summary>
        /// Path of the forms' assembly, which the factory uses as the file to load a form class
        /// from by name.
        /// </summary>
        private static readonly string ClientDll = typeof(WinFormsBrowserForm).Assembly.Location;

        [Fact]
        public void MainWithFewerThanSixArgumentsLogsItsErrorAndExits()
        {
            // A unique prefix under the temp folder is passed as the third argument. The log the
            // host writes can then be found, and is never confused with another run's.
            string prefix = Path.Combine(Path.GetTempPath(), "webhost-" + Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RtcWebuiHost.exe");
            // Under Mono the executable is started through the mono command, with its path as the
            // first argument; elsewhere it runs directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // Only three arguments follow the executable: 4711, key and the prefix. That is fewer
            // than the host accepts.
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "4711 key \"" + prefix + "\"");
            start.UseShellExecute = false;
            using (Process host = Process.Start(start))
            {
                // The host must exit on its own within a minute.
                Assert.True(host.WaitForExit(60000));
            }
            // The log name is built from the prefix, WinFormProcess, the first argument and a
            // variable suffix, so a wildcard finds it. Exactly one such log must exist.
            string[] logs = Directory.GetFiles(Path.GetDirectoryName(prefix), Path.GetFileName(prefix) + "-WinFormProcess-4711-*.txt");
            Assert.Single(logs);
            Assert.Contains("Expected minimum 6 arguments, received 3", File.ReadAllText(logs[0]));
            File.Delete(logs[0]);
        }

        [Fact]
        public void FactoryCreatesTheNamedFormFromClientDll()
        {
            using (WinFormsBrowserForm form = WinFormFactory.DefaultInstance.CreateWinForm(ClientDll, "com.ibm.team.webui.winform.workitem.WorkItemBrowserForm"))
            {
                Assert.IsType<WorkItemBrowserForm>(form);
            }
        }

        [Fact]
        public void FactoryFallsBackToThePlainFormForAnUnknownClass()
        {
            // An unknown class name gives the base form instead of null or an exception.
            using (WinFormsBrowserForm form = WinFormFactory.DefaultInstance.CreateWinForm(ClientDll, "com.ibm.team.webui.winform.NoSuchForm"))
            {
                Assert.Equal(typeof(WinFormsBrowserForm), form.GetType());
            }
        }

        [Fact]
        public void FormShowsTheTitleTheEditorWritesOnTheCustomPipe()
        {
            string key = "t" + Guid.NewGuid().ToString("N");
            using (WinFormsBrowserForm form = new WinFormsBrowserForm())
            {
                // Init takes the parent process id as a string, plus the key; the current process
                // plays the parent.
                form.Init(Process.GetCurrentProcess().Id.ToString(), key);
                // Reading Handle forces the native window to be created before any message comes
                // in.
                IntPtr handle = form.Handle;
                // As the editor control's SetTitleText writes it.
                using (NamedPipeClientStream editor = new NamedPipeClientStream(".", "custom" + key, PipeDirection.InOut))
                {
                    // The form serves the custom pipe, so the test connects as a client and fails
                    // after ten seconds if the pipe never appears.
                    editor.Connect(10000);
                    RtcPipeStream stream = new RtcPipeStream(editor);
                    // One message is four strings: the start marker, the field name titletext, its
                    // value and the end marker.
                    foreach (string part in new[] { "##start##", "titletext", "Defect 42", "##end##" })
                    {
                        stream.WriteString(part);
                    }
                    Stopwatch watch = Stopwatch.StartNew();
                    // The loop pumps the form's message queue with DoEvents until the title
                    // changes or ten seconds pass. Without the pumping the title would not change
                    // on this thread.
                    while (form.Text != "Defect 42" && watch.ElapsedMilliseconds < 10000)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                }
                Assert.Equal("Defect 42", form.Text);
            }
        }

        [Fact]
        public void LinkThePageOpensReachesTheEditorAsClickData()
        {
            string key = "t" + Guid.NewGuid().ToString("N");
            // The test serves doc_clicks before the form exists, allowing a single instance. The
            // form connects only when it has a click to report.
            using (NamedPipeServerStream editor = new NamedPipeServerStream("doc_clicks" + key, PipeDirection.InOut, 1))
            using (WorkItemBrowserForm form = new WorkItemBrowserForm())
            {
                form.Init(Process.GetCurrentProcess().Id.ToString(), key);
                IntPtr handle = form.Handle;
                using (NamedPipeClientStream custom = new NamedPipeClientStream(".", "custom" + key, PipeDirection.InOut))
                {
                    custom.Connect(10000);
                    RtcPipeStream stream = new RtcPipeStream(custom);
                    // The repourl field sets the repository URL that the form later puts into the
                    // click data.
                    foreach (string part in new[] { "##start##", "repourl", "https://host:9443/ccm/", "##end##" })
                    {
                        stream.WriteString(part);
                    }
                    // The pause gives the form time to read the message before the client end
                    // closes.
                    Thread.Sleep(500);
                }
                // The page's scripting object is the first control's ObjectForScripting. Calling
                // it directly does what page script would do.
                IScriptingMediator page = (IScriptingMediator)((WebBrowser)form.Controls[0]).ObjectForScripting;
                page.RichClientOpenUrl("https://host:9443/ccm/resource/itemName/com.ibm.team.workitem.WorkItem/7");

                // WaitForConnection runs on a task so that the wait can be bounded at ten seconds.
                Assert.True(Task.Run(() => editor.WaitForConnection()).Wait(10000));
                // The click arrives as one framed string holding JSON, which is deserialized into
                // WebLinkClickData.
                WebLinkClickData click = (WebLinkClickData)Deserializer.ReadObject(new RtcPipeStream(editor).ReadString(), typeof(WebLinkClickData));
                Assert.Equal("https://host:9443/ccm/", click.RepoUrl);
                Assert.Equal("https://host:9443/ccm/resource/itemName/com.ibm.team.workitem.WorkItem/7", click.HrefLink);
                // A link that the page opens counts neither as in-place navigation nor as a menu
                // click.
                Assert.False(click.InPlaceNavigation);
                Assert.False(click.IsMenuClick);
            }
        }

        [Fact]
        public void QueryCloseOfADirtyPageAsksTheParentToConfirmOnThePageActionPipe()
        {
            string key = "t" + Guid.NewGuid().ToString("N");
            using (NamedPipeServerStream parent = new NamedPipeServerStream("pageaction_events" + key, PipeDirection.InOut, 1))
            using (QueryBrowserForm form = new QueryBrowserForm())
            {
                form.Init(Process.GetCurrentProcess().Id.ToString(), key);
                IScriptingMediator page = (IScriptingMediator)((WebBrowser)form.Controls[0]).ObjectForScripting;
                // A query_close whose value is true makes the form send request_close to the
                // parent on the pageaction_events pipe.
                page.RichClientEntryPoint("{\"op\" : \"query_close\", \"value\" : \"true\"}");

                Assert.True(Task.Run(() => parent.WaitForConnection()).Wait(10000));
                RtcPipeStream stream = new RtcPipeStream(parent);
                // The four reads follow the framing: the action field and its request_close value
                // sit between the start and end markers.
                Assert.Equal(new[] { "##start##", "action", "request_close", "##end##" },
                    new[] { stream.ReadString(), stream.ReadString(), stream.ReadString(), stream.ReadString() });
            }
        }

        [Fact]
        public void PageLogWithOneMessageTracesThatMessage()
        {
            // A listener writing to a string captures what RichClientLog traces. It is removed in
            // finally so later tests do not write into it.
            StringWriter written = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(written);
            Trace.Listeners.Add(listener);
            try
            {
                using (WebBrowser browser = new WebBrowser())
                {
                    // The messages arrive as a JSON array string. With one element, that element
                    // alone follows the error-level prefix.
                    new WIScriptingMediatorObject(browser).RichClientLog("error", "[\"widget failed\"]");
                }
                // Flush pushes buffered output into the StringWriter before the assertion reads
                // it.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("Error reported from embedded browser page: widget failed", written.ToString());
        }

        [Fact]
        public void AMessageOverTheLengthLimitArrivesCutWithoutAHalfCharacter()
        {
            string key = "t" + Guid.NewGuid().ToString("N");
            // Both ends of the pipe belong to the test. The server waits on a task while the
            // client connects, since each call blocks until the other side is present.
            using (NamedPipeServerStream parent = new NamedPipeServerStream("custom" + key, PipeDirection.InOut, 1))
            using (NamedPipeClientStream editor = new NamedPipeClientStream(".", "custom" + key, PipeDirection.InOut))
            {
                Task connected = Task.Run(() => parent.WaitForConnection());
                editor.Connect(10000);
                Assert.True(connected.Wait(10000));
                // The 40000-character write runs on a task because a pipe write blocks until the
                // reader takes the data.
                Task written = Task.Run(() => new RtcPipeStream(editor).WriteString(new string('a', 40000)));
                // The reader gets exactly the first 32767 characters. With only single-byte
                // characters, the cut cannot fall inside a character.
                Assert.Equal(new string('a', 32767), new RtcPipeStream(parent).ReadString());
                Assert.True(written.Wait(10000));
            }
        }
    }
}
