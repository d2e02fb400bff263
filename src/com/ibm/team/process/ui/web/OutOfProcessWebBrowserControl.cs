/*
 * Hosts a web page in a separate host process and embeds that process's main window inside this
 * WinForms user control. The first time the control becomes visible, it starts four reader
 * threads. Each thread creates a named-pipe server and waits for the child to connect. The control
 * then either launches the host executable, passing this process's id and a per-instance pipe key,
 * or, in test mode, hands that key to an already running host over a fixed test pipe. Outgoing
 * data (URL, cookies, title, repository URL, log level, save events, menu items) goes over client
 * pipes opened on first use, several of them framed as start marker, key, value, end marker.
 * Incoming page actions, dirty state, link clicks and menu requests reach the controller or the
 * delegate fields, and form closing is marshalled through the dispatcher captured at construction.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using com.ibm.team.process.ui.events;
using System.ComponentModel;
using System.Threading;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.transport;
using System.Windows.Interop;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Pipes;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.process.ui.data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.foundation.core.ipc;
using com.ibm.team.foundation.service.jsondeserializer;
using System.Security.Permissions;
using System.Windows;
using System.Drawing;
using System.Net;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.authentication;
using Process = System.Diagnostics.Process;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Owns the child process handle, every pipe endpoint and the embedded window handle, and
    /// disposing the control closes the pipes and kills the child if it is still running.
    /// </summary>
    public class OutOfProcessWebBrowserControl : System.Windows.Forms.UserControl
    {
        public WebUIToolWindow parentToolWindow;
        /// <summary>
        /// Last URL handed to SetBrowserUrl, stored before it is written to the URL pipe and
        /// exposed through CurrentUri.
        /// </summary>
        string localUrl;
        /// <summary>
        /// Reader threads started once in OnVisibleChanged, each blocking on its own pipe server;
        /// the one named for title changes actually runs ReadMenuEventsOnPipeStream.
        /// </summary>
        Thread pageActionThread;
        Thread titleThread;
        Thread pageDirtyThread;
        Thread linkClickedThread;
        /// <summary>
        /// Fixed suffix for the test pipe name, used in place of pipeKey so a host started
        /// independently of this control can be found by name.
        /// </summary>
        private string TEST_PIPE_KEY = "21082014";

        /// <summary>
        /// When true, OnVisibleChanged performs the test pipe handshake with an existing host
        /// instead of starting a child process.
        /// </summary>
        private bool testMode = false;

        // Pipes to communicate with WebBrowserPipe
        NamedPipeClientStream pingPipeClient = null;
        /// <summary>
        /// Framed string reader and writer over the test pipe, created only after that pipe
        /// connects.
        /// </summary>
        RtcPipeStream pingReadWriteStream = null;
        /// <summary>
        /// Pipe names, all ending in pipeKey except the test pipe name, which
        /// CreateTestPipeConnection builds from TEST_PIPE_KEY.
        /// </summary>
        string pingEventsPipeName;
        string pageActionEventsPipeName;
        string urlEventsPipeName;
        string menuEventsPipeName;
        string pageDirtyEventsPipeName;
        String documentClicksPipeName;
        String cookieEventsPipeName;
        String customPipeName;
        string nativeSaveEventsPipeName;
        string writeContributedMenuPipeName;
        /// <summary>
        /// Server ends are created here and wait for the child to connect, then are read from; the
        /// client ends below connect to servers the child hosts and are written to.
        /// </summary>
        NamedPipeServerStream menuEventsPipeServer = null;
        NamedPipeServerStream pageDirtyEventsPipeServer = null;
        NamedPipeServerStream readPageActionPipeServer = null;
        NamedPipeServerStream documentClicksPipeServer = null;
        NamedPipeClientStream cookieEventsPipeClient = null;
        NamedPipeClientStream customPipeClient = null;
        NamedPipeClientStream urlPipeClient = null;
        NamedPipeClientStream nativeSaveEventsPipeClient = null;
        NamedPipeClientStream writeContributedMenuPipeClient = null;
        RtcPipeStream readPageActionStream = null;
        RtcPipeStream documentEventsReadStream = null;
        RtcPipeStream menuEventReadStream = null;
        RtcPipeStream pageDirtyStream = null;
        RtcPipeStream urlWriteStream = null;
        RtcPipeStream cookiesWriteStream = null;
        RtcPipeStream customPipeWriteStream = null;
        RtcPipeStream nativeSaveEventWriteStream = null;
        RtcPipeStream writeContributedMenuPipeStream = null;
        /// <summary>
        /// When true, the child window is docked by a two-second scheduled run or by the
        /// initialization-done page action rather than right after launch.
        /// </summary>
        public bool isCertificateAuth = false;

        /// <summary>
        /// Dispatcher of the thread that built the control; reader threads and the process exit
        /// handler use it to run form closing and link-click events on that thread.
        /// </summary>
        Dispatcher uiThreadingDispatcher;

        /// <summary>
        /// Separators of dirty-event messages, which have the shape key=value,key=value.
        /// </summary>
        private const char COMMA = ',';
		private const char EQUALS = '=';

		private const string REPO = "repository";
		private const string URI = "uri";
		private const string EDITOR_TYE = "editortype";
		private const string MENU_ACTION = "menuaction";

        /// <summary>
        /// Host executable name, and the path below the parent of the third-party folder that
        /// GetBrowserExeWithFullPath checks before falling back to the bin folder.
        /// </summary>
        private const string WINFORMS_BROWSER = "RtcWebuiHost.exe";
        private const string WINFORMS_BROWSER_RELATIVE_PATH = "Process\\WebUiHostProcess\\bin\\Debug\\";
        
        /// <summary>
        /// Key searched for in dirty-event messages, compared without regard to case.
        /// </summary>
        private const string PAGE_DIRTY = "isDirty";
        private const string ACTION_HINT = "actionHint";
        private const string INPLACE_NAVIGATION = "inplaceNavigation";

        /// <summary>
        /// Page action values: delete and close shut the editor, while request_close shuts it with
        /// requestClose set to true.
        /// </summary>
        private const string ACTION_DELETE = "delete";
        private const string ACTION_CLOSE = "close";
        private const string ACTION_REQUEST_CLOSE = "request_close";

        /// <summary>
        /// Framing markers: a framed message is sent as four separate strings, START, a key, a
        /// value and END.
        /// </summary>
        private const string START = "##start##";
        private const string END = "##end##";
        private const string TIMESTAMP = "timestamp";
        private const string ACTION = "action";
        /// <summary>
        /// Page action the child sends once its page is initialized; HandlePageAction acts on it
        /// only under certificate authentication.
        /// </summary>
        protected const string INITIALIZATION_DONE_ACTION = "initializationdone";

        /// <summary>
        /// Guarded by lockobject so the child window is docked at most once through
        /// DockExternalBrowserWindow, even when both the timer and the initialization-done action
        /// arrive.
        /// </summary>
        bool isDocked = false;
        public string contextId;
        public string url;
        private string pipeKey;
        /// <summary>
        /// This process's id as text, passed first on the child's command line and in the test
        /// handshake.
        /// </summary>
        private string processId;
        private IntPtr mainWindowHandle;
        /// <summary>
        /// Set on the first visibility change so threads and child are started only once; SetWebUrl
        /// ignores calls until it is set.
        /// </summary>
        private bool isCreated = false;
        /// <summary>
        /// Child's main window after reparenting; zero means nothing is embedded, which makes
        /// OnResize skip moving and OnHandleDestroyed skip the thread aborts.
        /// </summary>
        private IntPtr appWindow;
        private Process childBrowserProcess;
        private readonly object lockobject = new object();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Win32 calls used to reparent the child's top-level window into this control, change its
        /// style and size it to the control.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern long SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        /// <summary>
        /// GWL_STYLE selects the style slot, and writing WS_VISIBLE (0x10000000) alone replaces all
        /// other style bits, so the reparented window shows without caption or border styles.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_VISIBLE = 268435456;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong([In] IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool MoveWindow(IntPtr hwnd, int x, int y, int cx, int cy, bool repaint);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("wininet.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
        /// <summary>
        /// Serializes creation of the page dirty pipe server in CreatePageDirtyCommunicationPipe.
        /// </summary>
        private readonly object dirtyLock = new object();
        /// <summary>
        /// Full path of the host executable, resolved once in the constructor.
        /// </summary>
        private string defaultExe = "";

        public delegate void InPlaceNavigationRequest(WebLinkClickData input);
        public delegate void SpecialActionHint(string actionHint, string href);
        public delegate void MenuClickActionHandler(WebLinkClickData input);
        public delegate void MenuContributionRequest(string jsonInput);

        /// <summary>
        /// Callbacks set by the owner; every one of them is called on a pipe reader thread, not
        /// through the dispatcher, so handlers that touch UI must marshal themselves.
        /// </summary>
        public SpecialActionHint ActionHintListener;        
        public InPlaceNavigationRequest InPlaceNavigationHandler;
        public MenuContributionRequest MenuContributionRequestHandler;
        public MenuClickActionHandler MenuClickHandler;

        /// <summary>
        /// Editor controller that receives close requests, dirty state and the untitled caption;
        /// CloseParentForm does nothing while it is null.
        /// </summary>
        public RtcEditViewController Controller
        {
            get;
            set;
        }

        /// <summary>
        /// Pipe names are built before anything can use them, and the dispatcher captured here is
        /// the one reader threads later marshal to, so it belongs to whichever thread constructs
        /// the control.
        /// </summary>
        public OutOfProcessWebBrowserControl()
            : base()
        {
            processId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            InitializePipes();
            InitializeComponent();
            uiThreadingDispatcher = Dispatcher.CurrentDispatcher;
            defaultExe = GetBrowserExeWithFullPath();
        }

        /// <summary>
        /// Opens the test pipe when it is not yet open and writes ping if the stream reports a
        /// connection.
        /// </summary>
        private void TestIfTestPipeConnectionIsUp()
        {
            if (pingPipeClient == null)
            {
                CreateTestPipeConnection();
            }

            if (pingReadWriteStream.IsConnected())
            {
                pingReadWriteStream.WriteString("ping");
            }
        }

        private void InitializePipes()
        {
            // The key is built from the local time down to milliseconds plus a unique suffix, for
            // example 20240102-030405678-<guid>, and is appended to every pipe name. This keeps several editors
            // in one IDE from sharing pipes. The same key is passed to the browser process on its
            // command line, so both sides derive identical names.
            pipeKey = DateTime.Now.ToString("yyyyMMdd-HHmmssfff") + "-" + Guid.NewGuid().ToString("N");
            pageActionEventsPipeName = "pageaction_events" + pipeKey;
            // The URL pipe shares the test_events prefix with the test pipe, but its pipeKey
            // suffix keeps the two names apart.
            urlEventsPipeName = "test_events" + pipeKey;
            menuEventsPipeName = "contribute_menu" + pipeKey;
            pageDirtyEventsPipeName = "page_dirty" + pipeKey;
            documentClicksPipeName = "doc_clicks" + pipeKey;
            cookieEventsPipeName = "cookie_events" + pipeKey;
            customPipeName = "custom" + pipeKey;
            nativeSaveEventsPipeName = "native_save_event" + pipeKey;
            writeContributedMenuPipeName = "contributed_menuitems" + pipeKey;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "************ pipe key is: " + pipeKey);
        }

        /// <summary>
        /// Reader threads start before the child is launched so each can create its pipe server
        /// while the child starts up; any exception closes the form and the pipes, and the base
        /// handler is then skipped.
        /// </summary>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            try
            {
                // isCreated stays true afterward, so later show or hide changes do not restart
                // anything, and a control that is being disposed never starts the child.
                if (!isCreated && !this.Disposing)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "OutOfProcessWebBrowserControl: Entering OnVisibleChanged");
                    isCreated = true;
                    pageActionThread = new Thread(new ThreadStart(ReadPageActionOnPipeStream));
                    pageActionThread.Name = "PageActionThread";
                    pageActionThread.Start();
                    linkClickedThread = new Thread(new ThreadStart(ReadLinkClicksOnPipeStream));
                    linkClickedThread.Name = "LinkClickedThread";
                    linkClickedThread.Start();
                    titleThread = new Thread(new ThreadStart(ReadMenuEventsOnPipeStream));
                    titleThread.Name = "TitleChangeThread";
                    titleThread.Start();
                    pageDirtyThread = new Thread(new ThreadStart(ReadPageDirtyOnPipeStream));
                    pageDirtyThread.Name = "DirtyEventThread";
                    pageDirtyThread.Start();
                    if (!testMode)
                    {
                        StartChildBrowserProcess();
                    }
                    else
                    {
                        ConnectToBrowserProcess();
                    }
                }

                base.OnVisibleChanged(e);
            }
            catch (Exception t)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error in InVisibleChaged for OutOfProcessWebBrowserControl " + t);
                CloseParentForm();
                this.ClosePipes();
            }
        }

        /// <summary>
        /// Test-mode handshake: writes, for example, processId=1234,pipeKey=&lt;key&gt; over the
        /// test pipe, reads the host's process id back as a decimal string, closes the test pipe,
        /// then embeds that process's window; if the stream is not connected, nothing is embedded.
        /// </summary>
        private void ConnectToBrowserProcess()
        {
            string childProcessId = null;
            if (pingPipeClient == null)
            {
                CreateTestPipeConnection();
            }

            if (pingReadWriteStream.IsConnected())
            {
                pingReadWriteStream.WriteString("processId=" + processId + "," + "pipeKey=" + pipeKey);
                childProcessId = pingReadWriteStream.ReadString();
                CloseTestPipeConnection();
            }

            if (childProcessId != null)
            {
                // A reply that is not a number, or an id with no running process, throws here, and
                // OnVisibleChanged's catch then closes the form and pipes.
                childBrowserProcess = Process.GetProcessById(int.Parse(childProcessId));
                if (childBrowserProcess != null)
                {
                    SetUpWindowingInBrowserProcess();
                    childBrowserProcess.Exited += new EventHandler(childBrowserProcess_Exited);
                }
            }
        }

        /// <summary>
        /// Launches an external process that will host a winforms WebBrowserControl
        /// </summary>
        private void StartChildBrowserProcess()
        {
            // A browser form type registered for contextId, if any, is passed to the host as its
            // assembly path and full type name, each quoted so paths with spaces stay one
            // argument.
            Type browserFormType = BrowserFormsRegistry.DefaultInstance.GetBrowserForm(contextId);
            String logFilePrefix = GetLogFilePrefix();
            String logLevel = Logger.DefaultInstance.LastKnownTraceSwitch.Level.ToString();
            // Arguments in the order the host receives them: parent process id, pipe key, log file
            // prefix, trace level, then optionally assembly path and type name, for example 4321
            // <key> trace-20240102-0304-1 Verbose.
            String cmdLineArgs = processId + " " + pipeKey + " " + logFilePrefix + " " + logLevel;
            if (browserFormType != null)
            {
                String filePath = browserFormType.Assembly.Location;
                String fullClassName = browserFormType.FullName;
                cmdLineArgs = cmdLineArgs + " \"" + filePath + "\" \"" + fullClassName + "\"";
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Going to call editor process with arguments: " + cmdLineArgs);
            childBrowserProcess = System.Diagnostics.Process.Start(defaultExe, cmdLineArgs);
            if (childBrowserProcess != null)
            {
                // Blocks until the host's message loop goes idle, by which point its main window
                // has usually been created.
                childBrowserProcess.WaitForInputIdle();
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: Created a WinFormsBrowserForm process");

            // Without certificate authentication the window is embedded at once; with it, docking
            // waits for the scheduled run below or the initialization-done action, and isDocked
            // lets only the first of them act.
            if (!isCertificateAuth)
            {
                if (childBrowserProcess != null)
                {
                    SetUpWindowingInBrowserProcess();
                    childBrowserProcess.Exited += new EventHandler(childBrowserProcess_Exited);
                }
            }
            else
            {
                // HiddenProgressViewer runs the two-second delay with no visible progress, and the
                // completion callback docks regardless of result, cancellation or exception.
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Schedule(2000, null, null, new OperationRunner<object, object>.RunCompleted((sender, ret, cancelled, ex) =>
                {
                    DockExternalBrowserWindow();
                }));
            }
        }

        //For CertificateAuth this method would get called.
        private void HandleExternalProcessComplete()
        {
            // Called from the page action reader thread; Invoke blocks that thread until docking
            // has run on the UI thread, so no further page actions are read meanwhile.
            uiThreadingDispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                DockExternalBrowserWindow();
            });
        }

        /// <summary>
        /// Docks the child window under lockobject, setting isDocked first so a second caller finds
        /// it true and returns without reparenting again.
        /// </summary>
        private void DockExternalBrowserWindow()
        {
            lock (lockobject)
            {
                if (!isDocked)
                {
                    isDocked = true;
                    if (childBrowserProcess != null)
                    {
                        SetUpWindowingInBrowserProcess();
                       
                        childBrowserProcess.Exited += new EventHandler(childBrowserProcess_Exited);
                    } 
                }//if (!isDocked)
            }//lock
        }//DockExternalBrowserWindow()
                

        /// <summary>
        /// Gives the host a log name matching this process's log, for example trace-x.log yields
        /// trace-x; on an exception or a null result it falls back to
        /// trace-&lt;yyyyMMdd-HHmm&gt;-1, such as trace-20240102-0304-1.
        /// </summary>
        private String GetLogFilePrefix()
        {
            try
            {
                String logFileNamePrefix = Path.GetFileNameWithoutExtension(Logger.DefaultInstance.FilePath);
                if (logFileNamePrefix != null)
                {
                    return logFileNamePrefix;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to find the prefix to be used for log file for WinFormsBrowserProcess" + ex);
            }

            String currentTime = String.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), 1);
            return String.Format("trace-{0}", currentTime);
        }

        /// <summary>
        /// Waits until the child reports a main window, then reparents that window into this
        /// control, resets its style and sizes it to fill the control from 0,0.
        /// </summary>
        private void SetUpWindowingInBrowserProcess()
        {
            appWindow = IntPtr.Zero;
            do
            {
            } while (childBrowserProcess.MainWindowHandle == IntPtr.Zero);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Before Refresh Handle: " + childBrowserProcess.MainWindowHandle.ToString());
            // Refresh discards cached process information so the handle read next reflects the
            // child's current state.
            childBrowserProcess.Refresh();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "After Refresh Handle: " + childBrowserProcess.MainWindowHandle.ToString());
            appWindow = childBrowserProcess.MainWindowHandle;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: Got the input handle for the WinFormsBrowserForm process");
            SetParent(appWindow, this.Handle);
            SetWindowLong(appWindow, GWL_STYLE, WS_VISIBLE);
            MoveWindow(appWindow, 0, 0, this.Width, this.Height, true);
        }

        /// <summary>
        /// Process exit events arrive on a thread-pool thread, and CloseParentForm marshals the
        /// close to the UI thread.
        /// </summary>
        void childBrowserProcess_Exited(object sender, EventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Child process exited, closing form");
            CloseParentForm();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Child process exited, closed form");
        }

        /// <summary>
        /// Callable from any thread: Invoke runs the close on the UI dispatcher and blocks the
        /// caller until it finishes. The hosting form closes only if it still exists and is not
        /// disposed; requestClose is true only for the request_close page action.
        /// </summary>
        private void CloseParentForm(bool requestClose = false)
        {
            if (Controller != null)
            {
                uiThreadingDispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    Form existingForm = FindForm();
                    if (existingForm != null && !existingForm.IsDisposed)
                    {
                        existingForm.Close();
                    }
                    Controller.CloseEditor(requestClose);
                });
            }
        }

        /// <summary>
        /// Keeps the embedded child window filling the control; before docking, appWindow is zero
        /// and only the base handler runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (appWindow != IntPtr.Zero)
            {
                MoveWindow(appWindow, 0, 0, this.Width, this.Height, true);
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Reader threads are aborted only if a window was embedded, and appWindow is cleared first
        /// so a repeated call skips the aborts.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (appWindow != IntPtr.Zero)
            {
                appWindow = IntPtr.Zero;

                //Aborting Threads
                pageActionThread.Abort();
                titleThread.Abort();
                linkClickedThread.Abort();
                pageDirtyThread.Abort();
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Becomes the single-instance server for the contribute_menu pipe, waits for the child to
        /// connect, then passes each string read to MenuContributionRequestHandler on this thread.
        /// The loop has no exit, so only an exception leaves it, and that closes the form.
        /// </summary>
        private void ReadMenuEventsOnPipeStream()
        {
            try
            {
                if (menuEventsPipeServer == null)
                {
                    // At most one server instance, so only one client can own this pipe name.
                    menuEventsPipeServer = new NamedPipeServerStream(menuEventsPipeName, PipeDirection.InOut, 1);
                    menuEventsPipeServer.WaitForConnection();
                    menuEventReadStream = new RtcPipeStream(menuEventsPipeServer);

                }
                while (true)
                {
                    string currentMsg = menuEventReadStream.ReadString();
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl title changed to " + currentMsg);
                    if (MenuContributionRequestHandler != null)
                    {
                        MenuContributionRequestHandler(currentMsg);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error setting window title " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }

		/// <summary>
		/// Reads messages like isDirty=true,other=x and moves the controller's dirty flag to match,
		/// raising only on a change. true when the editor is clean raises RaisePageDirty, false
		/// when it is dirty raises RaisePageUndirty, and no isDirty key or an unparsable value
		/// changes nothing.
		/// </summary>
		private void ReadPageDirtyOnPipeStream()
		{
            try
            {
                if (pageDirtyEventsPipeServer == null)
                {
                    CreatePageDirtyCommunicationPipe();
                }

                while (true)
                {
                    String dirtyEventMsg = pageDirtyStream.ReadString();

                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: Page dirty event " + dirtyEventMsg);
                    if (!string.IsNullOrEmpty(dirtyEventMsg))
                    {
                        string[] keyValues = dirtyEventMsg.Split(COMMA);

                        if (keyValues.Length > 0)
                        {
                            bool? isPageDirty = null;

                            foreach (string keyValue in keyValues)
                            {
                                // Every pair must contain '='; otherwise equalsIndex is -1,
                                // Substring(0, -1) throws, and the catch below ends the thread and
                                // closes the form.
                                int equalsIndex = keyValue.IndexOf(EQUALS);
                                String key = keyValue.Substring(0, equalsIndex);
                                String value = keyValue.Substring(equalsIndex + 1);

                                // The first isDirty pair decides and later pairs are not examined;
                                // bool.TryParse ignores case, so isDirty=TRUE counts as true, and
                                // a value like yes stops the scan with the state unknown.
                                if (PAGE_DIRTY.Equals(key, StringComparison.OrdinalIgnoreCase))
                                {
                                    bool isDirty;
                                    if (!bool.TryParse(value, out isDirty))
                                    {
                                        break;
                                    }
                                    isPageDirty = isDirty;
                                    break;
                                }
                            }
                            // These controller calls run on this reader thread, not through the
                            // dispatcher.
                            if (isPageDirty == true && !Controller.IsEditorDirty)
                            {
                                Controller.RaisePageDirty(this, new EventArgs());
                            }
                            else if (isPageDirty == false)
                            {
                                if (Controller.IsEditorDirty)
                                {
                                    Controller.RaisePageUndirty(this, new EventArgs());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading page dirty " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Writes one string to the child over the native_save_event pipe, connecting on first use
        /// with no timeout. Returns without writing once the child has exited; exceptions,
        /// including one from a null child process, are logged but not rethrown.
        /// </summary>
        public void WriteEditorEventOnPipeStream(string message)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "OutOfProcessWebBrowserControl.WriteEditorEventOnPipeStream: Writing to page dirty pipe: " + message);
            try
            {
                if (childBrowserProcess.HasExited){
                    return;
                }

                if (nativeSaveEventsPipeClient == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WinFormsBrowser.WriteEditorEventOnPipeStream: creating a nativeSave events pipe");
                    nativeSaveEventsPipeClient =
                              new NamedPipeClientStream(".", nativeSaveEventsPipeName,
                               PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    nativeSaveEventsPipeClient.Connect();
                    nativeSaveEventWriteStream = new RtcPipeStream(nativeSaveEventsPipeClient);
                }
                nativeSaveEventWriteStream.WriteString(message);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not write to Native Save events pipe " + e);
            }

        }

        /// <summary>
        /// Same connect-on-first-use and write pattern as WriteEditorEventOnPipeStream, on the
        /// contributed_menuitems pipe but with no check for an exited child; failures are logged
        /// only.
        /// </summary>
        public void WriteContributedMenuOnPipeStream(string message)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "OutOfProcessWebBrowserControl.WriteContributedMenuOnPipeStream: Writing to contribute menu pipe: " + message);
            try
            {
                if (writeContributedMenuPipeClient == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WinFormsBrowser.WriteContributedMenuOnPipeStream: creating a WriteContributedMenu events pipe");
                    writeContributedMenuPipeClient =
                              new NamedPipeClientStream(".", writeContributedMenuPipeName,
                               PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    writeContributedMenuPipeClient.Connect();
                    writeContributedMenuPipeStream = new RtcPipeStream(writeContributedMenuPipeClient);
                }
                writeContributedMenuPipeStream.WriteString(message);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not write to WriteContributedMenu events pipe " + e);
            }

        }
    

        /// <summary>
        /// Reads framed messages: after START, key action passes the value to HandlePageAction and
        /// key timestamp passes it to Controller.SetUntitledCaption. The end marker is read but not
        /// checked, and strings outside a frame are dropped. For example, ##start##, action, close,
        /// ##end## closes the editor.
        /// </summary>
        private void ReadPageActionOnPipeStream()
        {
            try
            {
                if (readPageActionPipeServer == null)
                {
                    readPageActionPipeServer = new NamedPipeServerStream(pageActionEventsPipeName, PipeDirection.InOut, 1);
                    readPageActionPipeServer.WaitForConnection();
                    readPageActionStream = new RtcPipeStream(readPageActionPipeServer);


                }
                while (true)
                {
                    string messageStart = readPageActionStream.ReadString();
                    if (START.Equals(messageStart))
                    {
                        string messageKey = readPageActionStream.ReadString();

                        // With any other key, only that key is consumed, and the next string is
                        // tested as a possible START.
                        if (ACTION.Equals(messageKey))
                        {
                            string actionMessage = readPageActionStream.ReadString();
                            string messagEnd = readPageActionStream.ReadString();
                            HandlePageAction(actionMessage);
                        }
                        if (TIMESTAMP.Equals(messageKey))
                        {
                            string actionMessage = readPageActionStream.ReadString();
                            string messagEnd = readPageActionStream.ReadString();
                            Controller.SetUntitledCaption(actionMessage);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading page action " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }


        /// <summary>
        /// Deserializes each JSON message as WebLinkClickData. Menu clicks go to MenuClickHandler;
        /// other clicks first notify ActionHintListener when a hint is present. When both
        /// repository URL and href are set, a false InPlaceNavigation raises the mediator's clicked
        /// event on the UI thread, otherwise InPlaceNavigationHandler is called here.
        /// </summary>
        private void ReadLinkClicksOnPipeStream()
        {
            try
            {
                if (documentClicksPipeServer == null)
                {
                    documentClicksPipeServer = new NamedPipeServerStream(documentClicksPipeName, PipeDirection.InOut, 1);
                    documentClicksPipeServer.WaitForConnection();
                    documentEventsReadStream = new RtcPipeStream(documentClicksPipeServer);
                }
                while (true)
                {
                    string linkMessage = documentEventsReadStream.ReadString();

                    if (!string.IsNullOrEmpty(linkMessage))
                    {
                        // A message that deserializes to anything other than WebLinkClickData is
                        // ignored.
                        object data = Deserializer.ReadObject(linkMessage, typeof(WebLinkClickData));

                        if (data is WebLinkClickData)
                        {
                            WebLinkClickData sourceData = data as WebLinkClickData;
                            if (!sourceData.IsMenuClick)
                            {
                                if (!string.IsNullOrEmpty(sourceData.ActionHint) && ActionHintListener != null)
                                {
                                    ActionHintListener(sourceData.ActionHint, sourceData.ActionKey);
                                }

                                if (!String.IsNullOrEmpty(sourceData.RepoUrl) && !string.IsNullOrEmpty(sourceData.HrefLink))
                                {
                                    if (sourceData.InPlaceNavigation == false)
                                    {
                                        uiThreadingDispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                                        {
                                            WebBrowserEventMediator.DefaultInstance.RaiseClickedEvent(this, sourceData.RepoUrl, sourceData.HrefLink);
                                        });
                                    }
                                    else if (InPlaceNavigationHandler != null)
                                    {
                                        InPlaceNavigationHandler(sourceData);
                                    }
                                }
                            }
                            else //If it is a Menu Click Do Something else
                            {
                                if (MenuClickHandler != null)
                                {
                                    MenuClickHandler(sourceData);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading link click " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Writes the list as consecutive triples of host part, cookie name and value, followed by
        /// the string end. The list length must be a multiple of three, as SetSessionCookies builds
        /// it; otherwise ElementAt throws partway through and the error is logged.
        /// </summary>
        private void WriteCookiesOnPipeStream(List<String> listCookies)
        {
            int index = 0;
            try
            {
                CreateCookiesPipeConnection();
                if (cookiesWriteStream.IsConnected())
                {
                    while (index < listCookies.Count)
                    {
                        cookiesWriteStream.WriteString(listCookies.ElementAt(index));
                        ++index;
                        cookiesWriteStream.WriteString(listCookies.ElementAt(index));
                        ++index;
                        cookiesWriteStream.WriteString(listCookies.ElementAt(index));
                        ++index;
                    }
                    cookiesWriteStream.WriteString("end");
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending session cookies " + e);
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Connects the URL pipe on first use and writes the URL; failures are logged without being
        /// rethrown.
        /// </summary>
        private void WriteUrlOnPipeStream(string url)
        {
            try
            {
                CreateUrlPipeConnection();
                if (urlWriteStream.IsConnected())
                {
                    urlWriteStream.WriteString(url);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error setting URL" + e);
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Sends START, loglevel, the level name such as Warning, and END on the custom pipe so the
        /// child can adjust its tracing to match.
        /// </summary>
        public void CommunicateLogLevelToExternalProcess(TraceLevel level)
        {
            try
            {
                if (customPipeWriteStream == null)
                {
                    CreateCustomPipeConnection();
                }

                if (customPipeWriteStream != null && customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("loglevel");
                    customPipeWriteStream.WriteString(level.ToString());
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending custom notification " + e);
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Uses the same framing with a caller-chosen key; the custom pipe also carries titletext,
        /// repourl and loglevel frames, so the identifier acts as the key the child dispatches on.
        /// </summary>
        public void WriteArtifactItemIdOnPipe(string identifier, string value)
        {
            try
            {
                if (customPipeWriteStream == null)
                {
                    CreateCustomPipeConnection();
                }

                if (customPipeWriteStream != null && customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString(identifier);
                    customPipeWriteStream.WriteString(value);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending identifier notification over custom notification channel " + e);
                RTCTrace.Exception(e);
            }

        }

        /// <summary>
        /// Connects with no timeout and, unlike the other pipe creators, has no catch, so failures
        /// surface in WriteUrlOnPipeStream's handler.
        /// </summary>
        private void CreateUrlPipeConnection()
        {

            if (urlPipeClient == null)
            {
                urlPipeClient =
                new NamedPipeClientStream(".", urlEventsPipeName,
                PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                urlPipeClient.Connect();
                urlWriteStream = new RtcPipeStream(urlPipeClient);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC URL Pipe Connected");
            }
        }

        /// <summary>
        /// Connects with no timeout; on failure it closes the editor, and cookiesWriteStream stays
        /// unset.
        /// </summary>
        private void CreateCookiesPipeConnection()
        {
            try
            {
                if (cookieEventsPipeClient == null)
                {
                    cookieEventsPipeClient =
                    new NamedPipeClientStream(".", cookieEventsPipeName,
                    PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    cookieEventsPipeClient.Connect();
                    cookiesWriteStream = new RtcPipeStream(cookieEventsPipeClient);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Cookie Pipe Connected");
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating cookie events pipe " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Connects to the fixed-name test pipe, waiting at most 1000 ms. A timeout shows a message
        /// box and rethrows to the caller; any other error closes the editor instead.
        /// </summary>
        private void CreateTestPipeConnection()
        {
            try
            {
                pingEventsPipeName = "test_events" + TEST_PIPE_KEY;

                if (pingPipeClient == null)
                {
                    pingPipeClient =
                new NamedPipeClientStream(".", pingEventsPipeName,
                PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    pingPipeClient.Connect(1000);
                    pingReadWriteStream = new RtcPipeStream(pingPipeClient);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Test Pipe Connected");
                }
            }
            catch (TimeoutException e)
            {
                System.Windows.Forms.MessageBox.Show(WebUtilsResources.TestBrowserNotRunning);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating test events pipe " + e);
                RTCTrace.Exception(e);
                throw e;
            }   
            catch (Exception e)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating test events pipe " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
 
            }
        }

        /// <summary>
        /// Server ends are disconnected before closing, while client ends are only closed. Only
        /// InvalidOperationException is caught, which Disconnect raises on a server that never
        /// connected, and once caught the pipes after it in this list are skipped.
        /// </summary>
        private void ClosePipes()
        {
            try
            {
                if (menuEventsPipeServer != null)
                {
                    menuEventsPipeServer.Disconnect();
                    menuEventsPipeServer.Close();
                    menuEventsPipeServer.Dispose();
                }
                if (pageDirtyEventsPipeServer != null)
                {
                    pageDirtyEventsPipeServer.Disconnect();
                    pageDirtyEventsPipeServer.Close();
                    pageDirtyEventsPipeServer.Dispose();
                }
                if (readPageActionPipeServer != null)
                {
                    readPageActionPipeServer.Disconnect();
                    readPageActionPipeServer.Close();
                    readPageActionPipeServer.Dispose();
                }
                if (documentClicksPipeServer != null)
                {
                    documentClicksPipeServer.Disconnect();
                    documentClicksPipeServer.Close();
                    documentClicksPipeServer.Dispose();
                }
                if (cookieEventsPipeClient != null)
                {
                    cookieEventsPipeClient.Close();
                    cookieEventsPipeClient.Dispose();
                }
                if (customPipeClient != null)
                {
                    customPipeClient.Close();
                    customPipeClient.Dispose();
                }
                if (urlPipeClient != null)
                {
                    urlPipeClient.Close();
                    urlPipeClient.Dispose();
                }
            }
            catch (InvalidOperationException e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error closing pipes " + e);
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Closes and disposes the test pipe client after the handshake; the field itself is not
        /// cleared.
        /// </summary>
        private void CloseTestPipeConnection()
        {
            if (pingPipeClient != null)
            {
                pingPipeClient.Close();
                pingPipeClient.Dispose();
            }
        }

        /// <summary>
        /// Null titles are ignored; any other title goes as START, titletext, the text and END on
        /// the custom pipe, connecting first if needed.
        /// </summary>
        public void SetTitleText(string titleText)
        {
            if (titleText == null)
            {
                return;
            }

            try
            {
                CreateCustomPipeConnection();
                if (customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("titletext");
                    customPipeWriteStream.WriteString(titleText);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending title text " + e);
                RTCTrace.Exception(e);
            }
        }
        
        /// <summary>
        /// Runs on the page action thread: delete and close shut the editor, request_close shuts it
        /// with requestClose true, initializationdone docks the window only under certificate
        /// authentication, and any other value is ignored.
        /// </summary>
        private void HandlePageAction(string action)
        {
            if (ACTION_DELETE.Equals(action) || ACTION_CLOSE.Equals(action))
            {
                CloseParentForm();
                return;
            }
            if (ACTION_REQUEST_CLOSE.Equals(action))
            {
                CloseParentForm(true);
                return;
            }
            if (INITIALIZATION_DONE_ACTION.Equals(action) && isCertificateAuth)
            {
                HandleExternalProcessComplete();
            }            
        }

        /// <summary>
        /// Returns the repository URI of the managed repository that the URL belongs to, or null
        /// when it belongs to none.
        /// </summary>
        private static string GetRepoURL(string url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo.ConnectionInfo.RepositoryURI;
            }
            else
            {
                return null;
            } 
        }

        /// <summary>
        /// Last URL sent through SetBrowserUrl, or null before the first one.
        /// </summary>
        public string CurrentUri
        {
            get
            {
                return this.localUrl;
            }
        }

        /// <summary>
        /// Calls made before the control first becomes visible are dropped, not queued, because
        /// until then the child process and pipes have not been started.
        /// </summary>
        public void SetWebUrl(string uri)
        {
            if (isCreated)
            {
                SetBrowserUrl(uri);
            }
        }

                    
        /// <summary>
        /// Sets the certificate callback and security protocol for the whole process, sends the
        /// repository URL and session cookies, and only then the URL, so they reach the child
        /// before it. Any exception is logged and replaced by a generic exception carrying
        /// WebUI_SourceError.
        /// </summary>
        private void SetBrowserUrl(string uri)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback =
                                    new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
                RepositoryUtils.SetSecurityProtocol();
                SetRepositoryUrl(uri);
                SetSessionCookies(uri);
                localUrl = uri;
                WriteUrlOnPipeStream(this.localUrl);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                throw new Exception(WebUtilsResources.WebUI_SourceError);
            }
        }

        /// <summary>
        /// Sends START, repourl, the repository URI and END when the URL belongs to a managed
        /// repository; for any other URL it sends nothing.
        /// </summary>
        private void SetRepositoryUrl(String uri)
        {
            ITeamRepository repository = FindRepository(uri);
            if (repository == null)
            {
                return;
            }
            
            try
            {
                CreateCustomPipeConnection();
                if (customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("repourl");
                    customPipeWriteStream.WriteString(repository.ConnectionInfo.RepositoryURI);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending session cookies " + e);
                RTCTrace.Exception(e);
            }
        }
        /// <summary>
        /// Shared connect step for every framed custom-pipe writer; it connects with no timeout
        /// and, on failure, logs and closes the editor.
        /// </summary>
        private void CreateCustomPipeConnection()
        {
            try
            {
                if (customPipeClient == null)
                {
                    customPipeClient = new NamedPipeClientStream(".", customPipeName, PipeDirection.InOut,
                    PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    customPipeClient.Connect();
                    customPipeWriteStream = new RtcPipeStream(customPipeClient);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Custom Pipe Connected");
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating custom message pipe " + e);
                RTCTrace.Exception(e);
                CloseParentForm();
            }
        }

		/// <summary>
		/// On AuthenticationRequiredException it reauthenticates when the repository allows it,
		/// otherwise runs an interactive login, then reads the cookies again; an exception from
		/// that second read reaches SetSessionCookies, which logs it.
		/// </summary>
		private System.Net.CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
		{
			try
			{
                return WebUIUtils.GetRepositorySessionCookies(repository);
			}
			catch (AuthenticationRequiredException)
			{
                //Invoking the authentication from within the WebUI process can prove quite dicey.
                //Hence invoking authentication from the residing process.
				if (repository.CanReauthenticate())
				{
					repository.ReAuthenticate();
				}
				else
				{
					CommonLoginUtils.Login(null, repository);
				}
			}
            return WebUIUtils.GetRepositorySessionCookies(repository);
		}

        /// <summary>
        /// Builds the triple list for WriteCookiesOnPipeStream from each unexpired cookie: the
        /// repository URI without its path, then name and value. The list is written even when
        /// empty, which sends only end. URLs outside a managed repository, or a null cookie
        /// collection, send nothing.
        /// </summary>
        private void SetSessionCookies(String url)
		{
			try
			{
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutofProcessWebBrowserControl.SetSessionCookies url is " + url);

                ITeamRepository repository = FindRepository(url);
				if (repository == null)
				{
					return;
				}
				System.Net.CookieCollection cookies = GetRepositorySessionCookies(repository);
				int index = 1;
                List<String> listCookies = new List<String>();
                if (cookies != null)
				{
					Uri uri = new Uri(repository.ConnectionInfo.RepositoryURI);
					string[] split = repository.ConnectionInfo.RepositoryURI.Split(new[] { uri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
					foreach (System.Net.Cookie cookie in cookies)
					{
						if (!cookie.Expired)
						{
                            listCookies.Add(split[0]);
                            listCookies.Add(cookie.Name);
                            listCookies.Add(cookie.Value);
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OutofProcessWebBrowserControl: Cookies " + repository.ConnectionInfo.RepositoryURI +
                                " " + cookie.Name);
						}//if (!cookie.Expired)
						++index;
					}//foreach (System.Net.Cookie cookie in cookies)
                    
                    WriteCookiesOnPipeStream(listCookies);

                }//if (cookies != null)
            }//try
			catch (Exception ex)
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OutOfProcessWebBrowserControl: Exception during evaluating and setting session cookies " + ex);
				RTCTrace.Exception(ex);
			}
		}

		/// <summary>
		/// Accepts a server certificate only when the platform's chain and name checks reported no
		/// SSL policy errors.
		/// </summary>
		private static bool ServerCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{

			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Returns the managed repository that owns the URL, or null if none does.
		/// </summary>
		private static ITeamRepository FindRepository(string url)
		{
			ITeamRepository teamRepository;
			if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out teamRepository))
			{
				return teamRepository;
			}
			return null;
		}

        /// <summary>
        /// Ends the child host process; Dispose calls this only while the child is still running.
        /// </summary>
        private void KillBrowserProcess()
        {
            childBrowserProcess.Kill();
        }

        /// <summary>
        /// Checked again inside the lock so only one server is ever created; WaitForConnection
        /// holds the lock until the child connects.
        /// </summary>
        private void CreatePageDirtyCommunicationPipe()
        {
            lock (dirtyLock)
            {
                if (pageDirtyEventsPipeServer == null)
                {
                    pageDirtyEventsPipeServer = new NamedPipeServerStream(pageDirtyEventsPipeName, PipeDirection.InOut, 1);
                    pageDirtyEventsPipeServer.WaitForConnection();
                    pageDirtyStream = new RtcPipeStream(pageDirtyEventsPipeServer);
                }
            }
        }

        /// <summary>
        /// Prefers the host under the parent of the third-party folder plus
        /// Process\WebUiHostProcess\bin\Debug when that folder exists, otherwise uses the
        /// executable in the bin folder.
        /// </summary>
        private string GetBrowserExeWithFullPath()
        {
            String binLoc = EnvironmentUtil.GetBinFolderLocation();
            String browserDir = ResilientPath.Combine(Directory.GetParent(EnvironmentUtil.Get3rdPartyFolderLocation()).FullName, WINFORMS_BROWSER_RELATIVE_PATH);
            if(Directory.Exists(browserDir))
            {
                return ResilientPath.Combine(browserDir, WINFORMS_BROWSER);
            }
            return ResilientPath.Combine(binLoc, WINFORMS_BROWSER);
        }
        

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Pipes are closed before the browser process is killed. The process is killed
                // only when it was started and is still running.
                this.ClosePipes();
                if (childBrowserProcess != null && !childBrowserProcess.HasExited)
                {
                    this.KillBrowserProcess();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // OutOfProcControl
            //   
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OutOfProcControl";
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
