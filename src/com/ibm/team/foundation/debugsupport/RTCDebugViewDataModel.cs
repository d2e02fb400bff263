/*
 * Keeps the newest trace lines for the log view and provides the filter, clear, copy and open-log
 * commands bound to it. A single instance is built in the static constructor, and building it
 * registers an RTCTraceListener, so every Trace write from then on reaches AddNewLogMessage, which
 * posts a parsed RTCLog onto the dispatcher given to Initialize. The view's list is bound to
 * _rtcLogCollection, and filtering works on that collection's default collection view rather than
 * on the collection itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Threading;
using System.IO;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.util;
using System.Windows.Input;
using System.Windows;
using System.Diagnostics;
using System.Windows.Data;
using System.Collections;

namespace com.ibm.team.foundation.debugsupport
{
    /// <summary>
    /// This class is used to create the data model required to view the
    /// log in a list view control. 
    /// It listens for trace events and adds the log message to the list
    /// </summary>
    class RTCDebugViewDataModel : WorkerThreadObservableCollection<RTCLog>
    {
        private Object mylock = new Object();
        public ObservableCollection<RTCLog> _rtcLogCollection = new ObservableCollection<RTCLog>();
        private Dispatcher dispatcherObject;
        static Object classLock = new Object();
        /// <summary>
        /// Insertion drops the last entry when the count reaches this value, so at most 99 entries
        /// are kept.
        /// </summary>
        private const int MAXCOUNT = 100;
        private RTCTraceListener tl = null;
        public ObservableCollection<RTCLog> RTCLogCollection
        {
            get { return _rtcLogCollection; }
            set
            {
                _rtcLogCollection = value;
            }
        }
        private string _filterText = "";

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                if (value == _filterText)
                {
                    return;
                }
                _filterText = value;
            }
        }
        private ICommand _filterCommand;

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }
        private ICommand _clearCommand;

        public ICommand ClearCommand
        {
            get
            {
                return _clearCommand;
            }
        }

        private ICommand _copyClipBoardCommand;

        public ICommand CopyClipBoardCommand
        {
            get
            {
                return _copyClipBoardCommand;
            }
        }

        private ICommand _openLogFileCommand;

        public ICommand OpenLogFileCommand
        {
            get
            {
                return _openLogFileCommand;
            }
        }
       
        /// <summary>
        /// The listener adds itself to Trace.Listeners in its constructor, so creating the model is
        /// enough to start receiving trace output.
        /// </summary>
        private RTCDebugViewDataModel()
        {
            tl = new RTCTraceListener(this);
        }

        public static RTCDebugViewDataModel Instance
        {
            get;
            private set;
        }

        static RTCDebugViewDataModel()
        {
            Instance = new RTCDebugViewDataModel();
        }

        private RTCDebugView debugView;

        /// <summary>
        /// Must be called before trace output arrives: AddNewLogMessage and clearLog post through
        /// dispatcherObject, and copySelected and applyFilter read from debugView.
        /// </summary>
        public void Initialize(System.Windows.Threading.Dispatcher dispatcherObject, RTCDebugView debugView)
        {
            this.dispatcherObject = dispatcherObject;
            this.debugView = debugView;    
            _filterCommand = new SearchLogCommand(this);
            _clearCommand = new ClearLogCommand(this);
            _copyClipBoardCommand = new CopyCommand(this);
            _openLogFileCommand = new OpenLogCommand();
        }
        /// <summary>
        /// Forwards to clearLog; its availability comes from hasLog.
        /// </summary>
        private class ClearLogCommand : ICommand
        {
            public ClearLogCommand(RTCDebugViewDataModel model)
            {
                Model = model;
            }

            #region ICommand Members

            private RTCDebugViewDataModel Model
            {
                get;
                set;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                Model.clearLog();
            }

            public bool CanExecute(object parameter)
            {
                return Model.hasLog();
            }
            #endregion
        }

        /// <summary>
        /// Trace writes can come from any thread, so the entry is built and inserted on the
        /// dispatcher thread that owns the bound collection. Nothing is kept while the logger's
        /// switch is Off.
        /// </summary>
        public void AddNewLogMessage(string s)
        {
            if (Logger.DefaultInstance.LastKnownTraceSwitch.Level == TraceLevel.Off)
            {
                return;
            }

            dispatcherObject.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                () =>
                {
                    RTCLog log = new RTCLog(s);
                    // Newest first: with 99 entries, inserting a 100th makes the count equal
                    // MAXCOUNT, and the entry at index 99, the oldest, is removed.
                    _rtcLogCollection.Insert(0,log);
                    if (_rtcLogCollection.Count == MAXCOUNT)
                    {
                        _rtcLogCollection.RemoveAt(MAXCOUNT -1);
                    }
                    // Raised after insertion because property changes made in the constructor
                    // happen before any binding has subscribed.
                    log.FireChangeEvents();
                });
        }

        public void applyFilter()
        {
            // An empty FilterText removes the filter so every entry shows; otherwise
            // FilterCallback decides for each item.
            CollectionViewSource.GetDefaultView(debugView.ListView_Snapshots.ItemsSource).Filter = String.IsNullOrEmpty(FilterText) ? null : FilterCallback;
        }

        private bool FilterCallback(object obj)
        {
            RTCLog log = obj as RTCLog;

            if (obj != null)
            {
                // Case-insensitive substring match on the raw line; a leading ! inverts it, so
                // !error keeps only entries whose raw text lacks error.
                if (FilterText.StartsWith("!")) //Inverse match
                {
                    String _ftext = FilterText.Remove(0, 1);
                    return !log.RawLog.ToLower().Contains(_ftext.ToLower());
                }
                else
                {
                    return log.RawLog.ToLower().Contains(FilterText.ToLower());
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Lets the filter be applied from a binding; it is always executable.
        /// </summary>
        private class SearchLogCommand : ICommand
        {
            private RTCDebugViewDataModel viewDataModel;

            public SearchLogCommand(RTCDebugViewDataModel dataModel)
            {
                viewDataModel = dataModel;
            }

            #region ICommand Members

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                viewDataModel.applyFilter();
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }
            #endregion
        }
        private class CopyCommand : ICommand
        {
            private RTCDebugViewDataModel viewDataModel;

            public CopyCommand(RTCDebugViewDataModel dataModel)
            {
                viewDataModel = dataModel;
            }

            #region ICommand Members

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                viewDataModel.copySelected();
            }

            public bool CanExecute(object parameter)
            {
                return viewDataModel.hasSelectedElements();
            }
            #endregion
        }

        private class OpenLogCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;

            /// <summary>
            /// Opens the logger's file with the shell only if it exists; any exception is shown in
            /// an error dialog instead of propagating.
            /// </summary>
            public void Execute(object parameter)
            {
                Logger logger = Logger.DefaultInstance;

                try
                {
                    if (File.Exists(logger.FilePath))
                    {
                        Shell32.OpenFile(logger.FilePath);
                    }
                }
                catch (Exception e)
                {
                    MessageDetails details = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
                }
            }

            public bool CanExecute(object parameter)
            {
                return File.Exists(Logger.DefaultInstance.FilePath);                
            }
        }

        /// <summary>
        /// Posted to the dispatcher so it runs after inserts already queued at the same priority.
        /// </summary>
        public void clearLog()
        {
            dispatcherObject.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                () => { _rtcLogCollection.Clear(); });
        }

        /// <summary>
        /// Copies the raw line of each selected entry, one per line; passing true to SetDataObject
        /// keeps the text on the clipboard after the application exits. Failures are reported in an
        /// error dialog.
        /// </summary>
        public void copySelected()
        {
            try
            {
                IList _selectedList = debugView.ListView_Snapshots.SelectedItems;
                StringBuilder sb = new StringBuilder();
                foreach (Object itm in _selectedList)
                {
                    RTCLog itemData = itm as RTCLog;
                    sb.Append(itemData.ToString());
                    sb.AppendLine();
                }
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetDataObject(sb.ToString(), true);
            }
            catch (Exception e)
            {
                MessageDetails details = new MessageDetails(e.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
            }

        }

        /// <summary>
        /// Reports true regardless of selection, so CopyCommand is always executable.
        /// </summary>
        internal bool hasSelectedElements()
        {
            return true;
        }

        /// <summary>
        /// Reports true regardless of content, so ClearLogCommand is always executable.
        /// </summary>
        public bool hasLog()
        {
            return true;
        }
    }
}
