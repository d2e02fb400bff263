using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using Window = System.Windows.Window;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>
    /// Manages a window for the history view. It lazy-loads the window and reuses the window.
    /// </summary>    
    public class HistoryWindowManager : IHistoryViewPackage
    {
        #region Members
        /// <summary>
        /// Guards both lazy creation of the singleton and every RunOp, so only one window can ever
        /// be created.
        /// </summary>
        static object staticLockObj = new object();
        public static HistoryWindowManager instance = null;
        #endregion

        #region Properties
        /// <summary>
        /// Accessor to the instance of the <see cref="HistoryWindowManager"/>. It is lazy-initialized.
        /// </summary>
        public static HistoryWindowManager Instance
        {
            get
            {
                lock (staticLockObj)
                {
                    if (instance == null)
                    {
                        instance = new HistoryWindowManager();
                    }
                    return instance;
                }
            }
        }
        #endregion
        /// <summary>
        /// Default constructor.
        /// </summary>
        private HistoryWindowManager()
        {
         
            sync = new AutoResetEvent(false);
        }

        #region Members
        private TabbedWindow window = null;              
        private AutoResetEvent sync = null;
        private object lockObj = null;
        #endregion
        
        //shows the window, if it isn't already visible
        private void Show()
        {
            if (window == null) return;
           
            // The window belongs to its own STA thread, so every access is marshalled through its
            // dispatcher.
            window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart( () => {

                if (!window.IsVisible)
                {
                    window.Show();
                }

                // Show alone does not restore a minimized window, so the state is reset before it
                // is activated.
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }
                window.Activate();
            }));
        }

        /// <summary>
        /// Checks if the window exist and creates a new window if it doesn't exist.
        /// </summary>
        private void CheckAndCreateNewWindow()
        {
                        
            if (window == null)
            {
                // The window gets its own background STA thread with a dispatcher loop, so it
                // stays responsive apart from the host's UI thread and does not keep the process
                // alive.
                Thread windowThread = new Thread(new ParameterizedThreadStart(ThreadStarterDelegate));

                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.IsBackground = true;
                // Copies the caller's UI culture so localized resources on the new thread match
                // the host.
                windowThread.CurrentUICulture = CultureInfo.CurrentUICulture;
                windowThread.Start(sync);
                // Block by calling WaitOne until the thread signal that the Window instance has been created. 
                OperationRunner<Thread, Object> runner = new OperationRunner<Thread, object>(new ProgressMonitorDialog(null, ScmUIHistoryViewResources.WINDOW_CREATION_WAIT_MSG));
                runner.IsBlocking = true;
                runner.CanCancel = false;
                runner.Run(delegate(Thread thread, IProgressMonitor monitor)
                {

                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.WINDOW_CREATION_WAIT_MSG, 10);
                    try
                    {
                        // Polls in short waits so the progress dialog can keep advancing;
                        // TimeSpan(100) is 100 ticks, i.e. 10 microseconds.
                        while (sync.WaitOne(new TimeSpan(100)) == false)
                        {
                            monitor.Worked(5);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, windowThread, null);

                // The window field is assigned before the event is set, so it is non-null here.
                window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(()=> window.Show()));
            }
        } 

        /// <summary>
        /// Delegates the creation of the window to the new thread.
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadStarterDelegate(Object obj)
        {
            // The window must exist before the event is signalled; the waiting thread reads the
            // field right after the wait returns.
            window = new TabbedWindow();
            AutoResetEvent autoResetEvent = obj as AutoResetEvent;
            lock (autoResetEvent)
            {
                autoResetEvent.Set();
            }
            // Runs the message loop for this thread until its dispatcher is shut down.
            Dispatcher.Run();
        }
        /// <summary>
        /// Calls the <see cref="RunOpDelegate"/>. The window is also re-cycled.
        /// </summary>
        /// <param name="title">title of the window</param>
        /// <param name="input">the input to show history for </param>
        public void ShowHistory(String title, com.ibm.team.scm.ui.historyview.view.IHistoryInput  input)
        {      
          
            // The reused view keeps one LabelContentSet handler: it is taken off before it is added.
            RunOp(delegate()
             {
                 SetTitle(title);
                 HistoryView view = GetHistoryView();
                 if (view != null)
                 {
                     view.LabelContentSet -= new EventHandler<LabelContentArgs>(view_LabelContentSet);
                     view.LabelContentSet += new EventHandler<LabelContentArgs>(view_LabelContentSet);
                     view.ShowHistory(input);
                 }
             });
            
        }

        void view_LabelContentSet(object sender, LabelContentArgs e)
        {
            // An empty message gives the simple title; anything else is formatted into the
            // composed title.
            if ((e.Message != null) && (window != null))
            {
                window.Title = e.Message.Length == 0 ? ScmUIHistoryViewResources.HistoryView_viewtitle_simple : string.Format(ScmUIHistoryViewResources.HistoryView_viewtitle_composed, e.Message);
            }
        }

        /// <summary>
        /// Executes the given delegate in a separate thread. 
        /// <para>
        /// A new window is lazy-initialized, but it is only shown once the given delegate has been executed.
        /// </para></summary>
        /// <param name="opr">RunOpDelegate</param>
        private void RunOp(RunOpDelegate opr)      
        {
            // Holding the lock across creation keeps two concurrent callers from starting two
            // window threads.
            lock (staticLockObj)
            {
                CheckAndCreateNewWindow();

                if (window == null) return;

                Show();
                // BeginInvoke queues the content update after the show requested above, without
                // blocking the caller.
                window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(()=>{
                    // set contents in the window.
                    opr();
                }));

            }
        }

        /// <summary>
        /// Returns the <see cref="HistoryView"/> if the window exists
        /// </summary>
        /// <returns>null if the window doesn't exist</returns>
        HistoryView GetHistoryView()
        {
            if (window != null)
            {
                return window.History_View;
            }
            return null;
        }

        /// <summary>
        /// Sets the title with a common prefix
        /// </summary>
        /// <param name="title">All the titles are
        /// prefixed with "History" + <paramref name="title"/>
        /// </param>
        private void SetTitle(String title)
        {
            if ((title != null) && (window != null))
            {
                window.Title = string.Format(ScmUIHistoryViewResources.History_Standalone_Title, title);
            }
        }

        //--- IHistoryViewPackage Interface ---
        /// <summary>
        /// Shows the history for the given <paramref name="input"/> parameter.
        /// </summary>
        /// <param name="input">the history to show </param>
        public void ShowHistory(IHistoryInput input)
        {
            // An empty title is not null, so SetTitle still applies the prefix with an empty name.
            ShowHistory(String.Empty, input);
        }

        

        /// <summary>
        /// Explicitly implemented accessor to the <see cref="GetHistoryView()"/> method
        /// </summary>
        /// <returns></returns>
        HistoryView IHistoryViewPackage.GetHistoryView()
        {
            return GetHistoryView();
        }



        /// <summary>
        /// Creates a modal window and updates it with contents
        /// </summary>
        /// <param name="input">input History to show</param>
        public void ShowHistoryModal(string title, IHistoryInput input)
        {
            // A separate window on the calling thread, not the shared one; it is filled once
            // loaded because its HistoryView is not ready before that.
            TabbedWindow window = new TabbedWindow();
            new UpdateHistoryWindow(input, window);
            window.Title = title;           
            WPFUtil.ShowModalDialog(window);
        }
        public HistoryView GetHistoryView(IHistoryInput input)
        {
            return GetHistoryView();
        }

        private class UpdateHistoryWindow{
            
            public UpdateHistoryWindow(IHistoryInput input, TabbedWindow w){
                this.input = input;
                this.w = w;
                w.Loaded += new RoutedEventHandler(HistoryView_Loaded);
            }

            public IHistoryInput input = null;
            public TabbedWindow w = null;

            protected void HistoryView_Loaded(object sender, EventArgs e)
            {
                if (w.History_View.Dispatcher != null)
                {
                    w.History_View.Dispatcher.BeginInvoke(new ThreadStart((
                        ) =>
                        {
                            w.History_View.ShowHistory(input);
                            // Detaching after the first load makes later Loaded events leave the
                            // content alone.
                            w.Loaded -= new RoutedEventHandler(HistoryView_Loaded);

                        }), new Object[] { });
                }
                
            }
            
        }

        public bool IsThereAnActiveSolution()
        {
            return false;
        }
		public void ShowHistory(IHistoryInput input, IntPtr hwnd)
        {
            ShowHistory(input);
        }
    }
}
