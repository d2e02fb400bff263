using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Drives one item editor (a document window of the IDE). CreateTabbedEditor builds the view
    /// (LayoutEditor adds the tabs, InitializeTabData and InitializeBeforeLoad prepare them),
    /// opens the window and fetches the item in the background (FetchEditDataOperation); once
    /// fetched, DisplayInitialEditData fills the view. Save runs RunSaveOperation in the
    /// background after CheckMandatoryFields, then DoPostSave. The editor is registered with
    /// RtcEditorManager while its window is open; closing it runs Cleanup.
    /// </summary>
    public abstract class RtcEditViewController
    {
        /// <summary>
        /// The view, once CreateTabbedEditor or CreateSimpleEditor ran.
        /// </summary>
        protected RtcTabbedEditor editor;

        private RtcEditorPane pane;
        private IVsWindowFrame frame;
        private string caption;

        protected RtcEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
        {
            Parent = parent;
            UniqueFileName = uniqueFileName;
            DocumentId = uniqueDocumentId;
            NewFlag = newArtifact;
        }

        public DependencyObject Parent { get; private set; }

        /// <summary>
        /// The document moniker: the artifact's id, or a generated name for a new artifact.
        /// </summary>
        public string UniqueFileName { get; private set; }

        /// <summary>
        /// The item id of the editor's document in the hierarchy it opens in.
        /// </summary>
        public uint DocumentId { get; private set; }

        /// <summary>
        /// True while the artifact is new (not saved yet).
        /// </summary>
        public bool NewFlag { get; protected set; }

        /// <summary>
        /// True once the edited data is shown (after DisplayInitialEditData): tabs use it to tell
        /// the user's edits from the initial fill.
        /// </summary>
        public bool Loaded { get; protected set; }

        /// <summary>
        /// The wrapper the editor was opened for.
        /// </summary>
        public object Wrapper { get; protected set; }

        /// <summary>
        /// The dispatcher of the thread the editor was laid out on; editors that lay themselves out
        /// set it in LayoutEditor.
        /// </summary>
        protected Dispatcher CurrentDispatcher { get; set; }

        public bool IsEditorDirty
        {
            get { return editor != null && editor.Dirty; }
        }

        protected virtual string EditedArtifactId { get; set; }

        public virtual void SetEditorData(object editorData)
        {
        }

        public virtual string GetCaption()
        {
            return caption;
        }

        public virtual bool CheckMandatoryFields()
        {
            return true;
        }

        public virtual void Refresh()
        {
            LoadInBackground();
        }

        public virtual void RefreshContext(object context)
        {
            SetEditorData(context);
            Refresh();
        }

        protected virtual void LayoutEditor()
        {
        }

        protected virtual void InitializeTabData()
        {
        }

        protected virtual void InitializeBeforeLoad()
        {
        }

        protected virtual object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            return null;
        }

        protected virtual void DisplayInitialEditData()
        {
        }

        protected virtual void EnableEditorTabs()
        {
        }

        protected virtual void DisableEditorTabs()
        {
        }

        protected virtual object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            return null;
        }

        protected virtual void DoPostSave(object arg, object result, bool isCancelled, Exception error)
        {
        }

        protected virtual void Cleanup()
        {
        }

        /// <summary>
        /// Opens the editor with tabs under a header showing the kind of item and its icon.
        /// </summary>
        public void CreateTabbedEditor(string kindCaption, Uri iconUri, object wrapper)
        {
            Wrapper = wrapper;
            editor = new RtcTabbedEditor(this, kindCaption, iconUri, true);
            OpenEditor(kindCaption);
        }

        /// <summary>
        /// Opens the editor with one control (added by LayoutEditor through AddToEditWindow).
        /// </summary>
        public void CreateSimpleEditor()
        {
            editor = new RtcTabbedEditor(this, null, null, false);
            OpenEditor(GetCaption());
        }

        private void OpenEditor(string initialCaption)
        {
            caption = initialCaption;
            LayoutEditor();
            InitializeTabData();
            InitializeBeforeLoad();
            pane = new RtcEditorPane(this, editor);
            RtcEditorManager.DefaultInstance.Register(this);
            ShowEditor();
            LoadInBackground();
        }

        /// <summary>
        /// Brings the editor's window to the front, opening it the first time.
        /// </summary>
        public void ShowEditor()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (frame == null)
            {
                IVsUIShellOpenDocument openDocument = (IVsUIShellOpenDocument)Package.GetGlobalService(typeof(SVsUIShellOpenDocument));
                IUIHierarchyProvider hierarchyProvider = Package.GetGlobalService(typeof(SUIHierarchyProvider)) as IUIHierarchyProvider;
                IVsUIHierarchy hierarchy = hierarchyProvider != null ? hierarchyProvider.GetUIHierarchy() : null;
                Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider =
                    (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)Package.GetGlobalService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
                Guid editorType = RtcEditorFactory.FactoryGuid;
                Guid logicalView = VSConstants.LOGVIEWID_Primary;
                ErrorHandler.ThrowOnFailure(openDocument.OpenSpecificEditor(0, UniqueFileName, ref editorType, null, ref logicalView,
                    caption ?? string.Empty, hierarchy, DocumentId, IntPtr.Zero, serviceProvider, out frame));
                SetCaption(caption);
            }
            ErrorHandler.ThrowOnFailure(frame.Show());
        }

        /// <summary>
        /// The pane shown for this editor's document, for the editor factory.
        /// </summary>
        internal RtcEditorPane Pane
        {
            get { return pane; }
        }

        public void SetCaption(string newCaption)
        {
            caption = newCaption;
            if (frame != null)
            {
                frame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, newCaption ?? string.Empty);
            }
        }

        /// <summary>
        /// Shows the caption the item gives (its name) in the window tab.
        /// </summary>
        public void SyncCaptionName()
        {
            SetCaption(GetCaption());
        }

        /// <summary>
        /// The caption of an editor whose artifact has no name yet.
        /// </summary>
        public void SetUntitledCaption(string untitledCaption)
        {
            SetCaption(untitledCaption);
        }

        public void RaisePageDirty(object sender, EventArgs e)
        {
            if (editor != null)
            {
                editor.Dirty = true;
            }
        }

        public void RaisePageUndirty(object sender, EventArgs e)
        {
            if (editor != null)
            {
                editor.Dirty = false;
            }
        }

        protected void AddTab(string tabCaption, UserControl content)
        {
            editor.AddTab(tabCaption, content);
        }

        protected void ChangeTabVisibility(string tabCaption, Visibility visibility)
        {
            editor.ChangeTabVisibility(tabCaption, visibility);
        }

        protected TabbedEditorDefaultCaption AddDefaultInfoPanel(string label, string name)
        {
            return editor.AddDefaultInfoPanel(label, name);
        }

        protected void AddCustomButtonPanel(UIElement panel)
        {
            editor.AddCustomButtonPanel(panel);
        }

        protected void AddCustomComtrolPanel(UIElement panel)
        {
            editor.AddCustomControlPanel(panel);
        }

        protected void AddToEditWindow(UIElement control)
        {
            editor.SetMainControl(control);
        }

        protected void SetValidationError(string message)
        {
            editor.SetValidationError(message);
        }

        /// <summary>
        /// Saves the item in the background; nothing happens while a mandatory field is empty.
        /// </summary>
        public void Save()
        {
            if (!CheckMandatoryFields())
            {
                return;
            }
            DisableEditorTabs();
            OperationRunner<object, object> runner = new OperationRunner<object, object>(StatusViewer());
            runner.Run(RunSaveOperation, Wrapper, SaveCompleted);
        }

        private void SaveCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            string oldFileName = UniqueFileName;
            DoPostSave(arg, result, isCancelled, error);
            if (NewFlag && !isCancelled && error == null && !string.IsNullOrEmpty(EditedArtifactId))
            {
                NewFlag = false;
                UniqueFileName = EditedArtifactId;
                RtcEditorManager.DefaultInstance.Rename(this, oldFileName);
            }
            SyncCaptionName();
        }

        /// <summary>
        /// Closes the editor's window, asking to save unsaved changes when promptSave is true.
        /// </summary>
        public void CloseEditor(bool promptSave)
        {
            if (frame != null)
            {
                frame.CloseFrame((uint)(promptSave ? __FRAMECLOSE.FRAMECLOSE_PromptSave : __FRAMECLOSE.FRAMECLOSE_NoSave));
            }
        }

        /// <summary>
        /// Called by the pane when the window closed.
        /// </summary>
        internal void OnEditorClosed()
        {
            RtcEditorManager.DefaultInstance.Unregister(this);
            frame = null;
            try
            {
                Cleanup();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Cleaning up the editor " + UniqueFileName + " failed: " + e);
            }
        }

        private void LoadInBackground()
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(StatusViewer());
            runner.Run(FetchEditDataOperation, Wrapper, LoadCompleted);
        }

        private void LoadCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.HandleException(Parent, caption, error.Message, error);
                return;
            }
            DisplayInitialEditData();
            Loaded = true;
            EnableEditorTabs();
            SyncCaptionName();
        }

        private IProgressViewer StatusViewer()
        {
            IClientUIProvider provider = ClientUIEnvironment.CurrentClientUIProvider;
            return provider != null ? provider.GetStatusViewer(Dispatcher.CurrentDispatcher, caption) : new HiddenProgressViewer();
        }
    }
}
