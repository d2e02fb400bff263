/*
 * Runs the baseline editor: a singleton factory creates one controller per editor, and each
 * controller lays out the overview tab, loads the baseline, saves edits and refreshes the view.
 * Loading runs GetBaseline, GetComponentOwner and GetBaselineCustomAttributes in that order, and
 * the first may replace the shared data object that the others fill. Saving sends only the fields
 * that changed, plus a diff of custom attributes, then reloads. BaselineEditorData keeps load-time
 * originals next to the edited values so that changes can be detected.
 */
using System;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.editors.baseline
{
    //creates a controller when a new editor view instance is required
    internal class BaselineEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static object lockClass = new object();
        private static BaselineEditViewControllerFactory instance = null;

        /// <summary>
        /// Created on first access; the lock stops two threads from each creating an instance.
        /// </summary>
        public static BaselineEditViewControllerFactory DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new BaselineEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns a new controller on every call; the factory keeps no per-editor state.
        /// </summary>
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            return new BaselineEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }

    public class BaselineEditViewController : RtcEditViewController
    {
        //data backing the baseline editor view
        private BaselineEditorData data;

        /// <summary>
        /// Set in LayoutEditor; Cleanup checks it for null, while the other methods use it
        /// directly.
        /// </summary>
        private BaselineEditOverviewTab tabControl;
        /// <summary>
        /// Set in DisplayInitialEditData, where the name handler is attached; Cleanup detaches that
        /// handler.
        /// </summary>
        private TabbedEditorDefaultCaption captionControl;
        private string baselineId;

        //the itemId of the baseline being edited
        protected override String EditedArtifactId
        {
            get { return baselineId; }
            set { baselineId = value; }
        }

        public BaselineEditViewController(System.Windows.DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        /// <summary>
        /// For an existing baseline the tab stays disabled until UpdateEditor shows the fetched
        /// data; for a new artifact it stays enabled.
        /// </summary>
        protected override void InitializeBeforeLoad()
        {
            if (!NewFlag)
            {
                tabControl.DisableEditorTab();
            }
        }

        /// <summary>
        /// No field is mandatory, so this check always passes.
        /// </summary>
        public override bool CheckMandatoryFields()
        {
            return true;
        }

        //override default cleanup to remove listeners
        protected override void Cleanup()
        {
            if(captionControl != null)
            {
                captionControl.CaptionChangedEvent -= BaselineNameChanged;
            }
            if( tabControl != null)
            {
                tabControl.CleanUp();
            }
            base.Cleanup();
        }

        /// <summary>
        /// Reports progress over 100 units. For a new artifact nothing is fetched and null is
        /// returned; otherwise the monitor is completed even if LoadBaseline throws.
        /// </summary>
        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering FetchEditDataOperation");

            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_SNAPSHOT_MESSAGE, 100);
            if (NewFlag)
            {
                return null;
            }

            try
            {
                return LoadBaseline(monitor);
            }
            finally
            {
                monitor.Done();
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting FetchEditDataOperation");
            }
        }

        /// <summary>
        /// An argument that is not a BaselineEditorData sets data to null and leaves
        /// EditedArtifactId unchanged.
        /// </summary>
        public override void SetEditorData(Object editorData)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering SetEditorData");

            this.data = editorData as BaselineEditorData;

            if (this.data != null)
            {
                this.EditedArtifactId = this.data.ItemId;
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting SetEditorData");
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Laying out the baseline editor");

            // The tab receives this controller so that its handlers can check Loaded and raise
            // page-dirty.
            tabControl = new BaselineEditOverviewTab(this);

            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);

            //disable tags and description before load completes
            tabControl.DisableControlsAtStartup();

            tabControl.ShowCustomAttributesControl();

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Done laying out the baseline editor");
        }

        protected override void DisplayInitialEditData()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering DisplayInitialEditData");
            // A null name becomes an empty string before it reaches the name panel. UpdateEditor
            // then enables the tab and binds the data to it.
            if (this.data.BaselineName == null)
            {
                this.data.BaselineName = String.Empty;
            }

            //add the name info panel to the top of the display
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, this.data.BaselineName);

            captionControl.CaptionChangedEvent += new EventHandler<EventArgs>(BaselineNameChanged);
            
            UpdateEditor();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting DisplayInitialEditData");
        }

        /// <summary>
        /// Shows the loading message only while the name is null; an empty name is returned as is.
        /// </summary>
        public override string GetCaption()
        {
            if (this.data.BaselineName != null)
            {
                return this.data.BaselineName;
            }
            return CommonMessages.LOADING_MESSAGE;
        }

        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering RunSaveOperation");
            // Progress adds up to 100 units: 10 at the start, 60 for the update call, 20 for the
            // reload and 10 in the finally block. Name, comment and tags are each sent only when
            // they differ from their load-time values, and as null otherwise. The reload also
            // replaces data with fresh originals, so later change checks compare against what was
            // just saved.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(CommonMessages.Saving_Message, this.data.BaselineName), 100);
            try
            {
                monitor.Worked(10);
                // The tab stays disabled during the server round trip. UpdateEditor enables it
                // again after a successful save, and DoPostSave does so after an error.
                tabControl.DisableEditorTab();

                CustomAttributeChanges customAttributeChanges = this.data.GetCustomAttributeChanges();
                var updateParms = new filesystem.client.rest.parameters.ParmsUpdateBaseline() 
                {
                    baseline = new filesystem.client.rest.parameters.ParmsBaseline()
                    {
                        baselineItemId = this.data.ItemId,
                        repositoryUrl = this.data.Repository.ConnectionInfo.RepositoryURI,
                    },
                    comment = this.data.IsDescriptionChanged() ? this.data.Description : null,
                    name = this.data.IsBaselineNameChanged() ? this.data.BaselineName : null,
                    tags =  this.data.AreTagsChanged() ? this.data.Tags : null,
                };
                FilesystemClient.DefaultInstance.UpdateBaseline(updateParms, customAttributeChanges,
                        new SubProgressMonitor(monitor, 60));

                return LoadBaseline(new SubProgressMonitor(monitor, 20));
            }
            finally
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting RunSaveOperation");
                monitor.Worked(10);
                monitor.Done();
            }
        }

        protected override void DoPostSave(object arg, object result, bool isCancelled, Exception error)
        {
            try
            {            
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering DoPostSave");
                // A cancelled save returns before any UI change. On error, Dirty is set to true so
                // that the unsaved edits stay pending.
                if (isCancelled)
                {
                    return;
                }

                //if an exception was thrown, enable editor tab and return
                if (error != null)
                {
                    editor.Dirty = true;
                    tabControl.EnableEditorTab();
                    String title = ScmUILibrary_VSResources.Save_Snapshot_Failed_Title;
                    String message = String.Format(ScmUILibrary_VSResources.Save_Baseline_Failed_Message, this.data.BaselineName);
                    ExceptionHandler.Handle(Parent, title, message, error);
                    // Every error returns here after the tab is re-enabled and the error is
                    // reported.
                    return;
                }

                // On success this re-enables the tab, rebinds it to the reloaded data and clears
                // the dirty flag.
                UpdateEditor();

                // raise changed event so that other components can update themselves.
                if (result is filesystem.rest.client.core.BaselineDTO && result is filesystem.rest.client.core.BaselineDTO)
                {
                    // Only a BaselineDTO result is published. A null reload result, caused by no
                    // login or by not exactly one match, publishes nothing.
                    var baseline = result as filesystem.rest.client.core.BaselineDTO; 
                    scm.common.events.ScmEventMediator.DefaultInstance.OnBaselineUpdated(arg, baseline, baseline.Name, baseline.Comment);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the post-save steps are traced and not rethrown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "BaselineEditViewController: Exception running DoPostSave " + e);
            }
            finally
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting DoPostSave");
            }
        }

        private void BaselineNameChanged(object sender, EventArgs e)
        {
            // IsBaselineNameChanged later compares this edited name with the load-time name.
            this.data.BaselineName = this.captionControl.ItemName;
        }

        private filesystem.rest.client.core.BaselineDTO LoadBaseline(IProgressMonitor monitor)
        {
            // Returns null without any server call when there is no repository or it is not logged
            // in. The 50/20/30 split fills the caller's monitor. GetBaseline may replace data, and
            // the next two calls write into whichever object is current, so they must run after
            // it.
            if (this.data.Repository == null || this.data.Repository.State != repository.common.TeamRepositoryState.LOGGED_IN)
            {
                return null;
            }

            filesystem.rest.client.core.BaselineDTO baseline = GetBaseline(new SubProgressMonitor(monitor, 50));
            GetComponentOwner(new SubProgressMonitor(monitor, 20));
            GetBaselineCustomAttributes(new SubProgressMonitor(monitor, 30));
            return baseline;
        }

        private filesystem.rest.client.core.BaselineDTO GetBaseline(IProgressMonitor monitor)
        {
            filesystem.rest.client.core.BaselineDTO baseline = null;

            filesystem.rest.client.sync.GetBaselinesDTO baselinesInRepository = FilesystemClient.DefaultInstance.GetBaselines(this.data.Repository,
                    new System.Collections.Generic.List<string> { data.ItemId }, new SubProgressMonitor(monitor, 100));

            // Accepts the reply only when exactly one entry comes back; with zero or several, it
            // returns null and keeps data. A match builds a new BaselineEditorData, which resets
            // the original name, tags and description to the server's values and creates a new
            // attribute collection.
            if (baselinesInRepository != null && baselinesInRepository.TotalEntries == 1)
            {
                baseline = baselinesInRepository.BaselinesInRepository[0];
                this.data = new BaselineEditorData(this.data.Repository, new BaselineWrapper(
                        baseline.ItemId,
                        baseline.RepositoryURL,
                        baseline.Id,
                        baseline.Name,
                        baseline.ComponentItemId,
                        baseline.ComponentName,
                        null,
                        null,
                        baseline
                    ));
            }

            return baseline;
        }

        private void GetComponentOwner(IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering GetComponentOwner");

            string monitorString = ScmUILibrary_VSResources.LOAD_BASELINE_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, monitorString, 100);
            try
            {
                // UpdateEditor reads the stored owner to decide whether the custom attribute
                // buttons are shown.
                ScmComponent component = ScmClient.DefaultInstance.GetComponent2ById(this.data.Repository, this.data.ComponentItemId, monitor);
                data.ComponentOwner = component.Owner;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting GetComponentOwner");
            }
            finally
            {
                monitor.Done();
            }            
        }

        private void GetBaselineCustomAttributes(IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering GetBaselineCustomAttributes");

            string monitorString = ScmUILibrary_VSResources.LOAD_BASELINE_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, monitorString, 100);
            try
            {
                var customAttributes = FilesystemClient.DefaultInstance.GetBaselineCustomAttributes(
                    this.data.Repository, this.data.ItemId, new SubProgressMonitor(monitor, 100));
                // A null reply becomes an empty set through the OriginalCustomAttributes setter,
                // which also rebuilds the table rows.
                this.data.OriginalCustomAttributes = customAttributes != null ? customAttributes.CustomAttributes : null;

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting GetBaselineCustomAttributes");
            }
            finally
            {
                monitor.Done();
            }
        }

        private void UpdateEditor()
        {
            tabControl.EnableEditorTab();

            // An owner whose item type is "contributor" (compared without case) gets the table
            // without buttons and an info message; any other owner gets the buttons. Dirty is
            // cleared after SetOverviewTabData, so any page-dirty raised while the tab rewrites
            // its text boxes does not leave the editor dirty.
            if(data.ComponentOwner.ItemType.Equals("contributor", StringComparison.OrdinalIgnoreCase))
            {
                tabControl._Custom_Attribute_Table.IsShowButtons = false;
                tabControl._Custom_Attribute_Table.InfoMessage = ScmUILibrary_VSResources.CUSTOM_ATTRIBUTE_INFO_MESSAGE_BASELINE;
            }
            else
            {
                tabControl._Custom_Attribute_Table.IsShowButtons = true;
            }

            SetOverviewTabData();
            editor.Dirty = false;
        }

        private void SetOverviewTabData()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Entering SetOverviewTabData");

            //cheap hack to reset caption
            SetCaption(GetCaption());

            // Rebinding also restarts the hierarchy fetch and attaches the change handlers to the
            // new data object.
            tabControl.InitializeData(this.data);

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "BaselineEditViewController: Exiting SetOverviewTabData");
        }
    }

    /// <summary>
    /// Holds the editor's values together with the name, tags, description and custom attributes as
    /// loaded; the change checks compare against these to build a save request.
    /// </summary>
    public class BaselineEditorData : System.ComponentModel.INotifyPropertyChanged
    {

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        // readonly fields
        public com.ibm.team.repository.common.ITeamRepository Repository { get; private set; }

        //writeable properties
        public int BaselineId { get; set; }
        public string ComponentName { get; set; }
        public string ComponentItemId { get; set; }
        public ScmHandle ComponentOwner { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public string ModifiedOn { get; set; }
        public string BaselineName { get; set; }
        public string Tags { get; set; }
        public string Description { get; set; }

        public Uri CreatedByIcon { get; set; }
        public Uri CreatedByOverlay { get; set; }

        public string ItemId { get; set; }
        public string CreatorItemId { get; set; }

        /// <summary>
        /// Set only in the constructor, so the change checks always compare against load-time
        /// values.
        /// </summary>
        private readonly String originalBaselineName;
        private readonly String originalTags;
        private readonly String originalDescription;

        /// <summary>
        /// Bound to the custom attribute table; GetCustomAttributeChanges compares its rows with
        /// the originals.
        /// </summary>
        public WorkerThreadObservableCollection<itemssources.CustomAttributeData> CustomAttributesListSource
                = new WorkerThreadObservableCollection<itemssources.CustomAttributeData>();
        private com.ibm.team.scm.Property[] originalCustomAttributes;

        public com.ibm.team.scm.Property[] OriginalCustomAttributes
        {
            get { return this.originalCustomAttributes; }
            // Turns null into an empty array, then rebuilds the rows and skips the case-sensitive
            // key "tags". For example, {tags=x, owner=y} yields the single row owner=y.
            set
            {
                this.originalCustomAttributes = value;
                if (this.originalCustomAttributes == null)
                {
                    this.originalCustomAttributes = new com.ibm.team.scm.Property[0];
                }
         
                this.CustomAttributesListSource.Clear();
                if (this.originalCustomAttributes != null)
                {
                    foreach (com.ibm.team.scm.Property p in this.originalCustomAttributes)
                    {
                        // Do NOT expose "tags" as a custom attribute. It is exposed to user as "Tags" text box of the main editor UI
                        if (!p.Key.Equals("tags"))
                        {
                            var ca = new itemssources.CustomAttributeData(p.Key, p.Value);
                            this.CustomAttributesListSource.Add(ca);
                        }
                    }
                }
            }
        }
        public BaselineEditorData(com.ibm.team.repository.common.ITeamRepository repository,
            com.ibm.team.scm.common.wrappers.BaselineWrapper baselineWrapper)
        {
            // Throws ArgumentNullException for a null repository, wrapper or describing DTO.
            // Description, tags, creator and dates are filled only when the DTO is a BaselineDTO;
            // otherwise they and their originals stay null, which the change checks treat as
            // empty.
            AssertNotNull("repository", repository);
            AssertNotNull("baselineWrapper", baselineWrapper);
            AssertNotNull("baselineWrapper.DescribingDTO", baselineWrapper.DescribingDTO);

            this.Repository = repository;
            this.ItemId = baselineWrapper.BaselineItemId;
            this.BaselineName = this.originalBaselineName = baselineWrapper.Name;
            this.BaselineId = baselineWrapper.BaselineId.Value;
            this.ComponentName = baselineWrapper.ComponentName;
            this.ComponentItemId = baselineWrapper.ComponentId;

            if (baselineWrapper.DescribingDTO is filesystem.rest.client.core.BaselineDTO)
            {
                filesystem.rest.client.core.BaselineDTO baselineDTO = baselineWrapper.DescribingDTO as filesystem.rest.client.core.BaselineDTO;
                this.Description = this.originalDescription = baselineDTO.Comment;
                this.Tags = this.originalTags = baselineDTO.Tags;
                this.CreatorItemId = baselineDTO.CreatorContributorItemId;
                this.CreatedBy = baselineDTO.CreatorContributorName;
                this.CreatedOn = foundation.core.utils.DateUtils.GetDateFromTimestamp(baselineDTO.CreationDate).ToShortDateString();
                this.ModifiedOn = foundation.core.utils.DateUtils.GetDateFromTimestamp(baselineDTO.ModifiedDate).ToShortDateString();
            }
        }

        /// <summary>
        /// Needs OriginalCustomAttributes to have been set first. Example: originals {a=1, b=2,
        /// tags=x} and rows {b=3, c=4} give remove [a] and add [b=3, c=4]. b is added because its
        /// value changed and c because it is new; tags is never removed.
        /// </summary>
        public CustomAttributeChanges GetCustomAttributeChanges()
        {
            var ret = new CustomAttributeChanges();

            // First, find those in the original custom attribute set but not in the current set. Those attributes will need to be removed.
            foreach (scm.Property p in this.originalCustomAttributes)
            {
                if (!HasCustomAttribute(p.Key) && !p.Key.Equals("tags"))
                {
                    ret.CustomAttributedToRemove.Add(p.Key);
                }
            }

            // Now walk through every item in the editor custom attribute table to determine if any of them is new or something changed
            foreach (itemssources.CustomAttributeData ca in this.CustomAttributesListSource)
            {
                if (IsCustomAttributeChanged(ca))
                {
                    var p = new com.ibm.team.scm.Property();
                    p.Key = ca.Name;
                    p.Value = ca.Value;

                    ret.CustomAttributedToAdd.Add(p);
                }
            }

            return ret;
        }

        /// <summary>
        /// Linear search with an ordinal, case-sensitive name match.
        /// </summary>
        private bool HasCustomAttribute(string key)
        {
            foreach (itemssources.CustomAttributeData ca in this.CustomAttributesListSource)
            {
                if (ca.Name.Equals(key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only against the first original with the same key; a name with no original
        /// counts as changed.
        /// </summary>
        private bool IsCustomAttributeChanged(itemssources.CustomAttributeData data)
        {
            foreach (scm.Property p in originalCustomAttributes)
            {
                if (p.Key.Equals(data.Name))
                {
                    return !p.Value.Equals(data.Value);
                }
            }
            return true;        // Did not even used to have this custom attribute. This is new attribute.
        }

        public bool IsBaselineNameChanged()
        {
            // These checks treat a null value as an empty string.
            return !String.Equals(this.originalBaselineName ?? String.Empty, this.BaselineName ?? String.Empty);
        }

        public bool AreTagsChanged()
        {
            return !String.Equals(this.originalTags ?? String.Empty, this.Tags ?? String.Empty);
        }

        public bool IsDescriptionChanged()
        {
            return !String.Equals(this.originalDescription ?? String.Empty, this.Description ?? String.Empty);
        }

        private static void AssertNotNull(string name, object arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name + " must not be null or empty");
            }
        }
    }
}
