/*
 * Shows a baseline's details in a property grid, lets the user edit its name, description and
 * tags, and sends only the edited fields back as a baseline update. The constructor wraps the
 * BaselineDTO in the nested BaselineProperties class. That one instance is both the DataContext
 * and the grid's selected object, so grid edits land directly in its New* properties. Each edit
 * raises PropertiesChanged, which enables the action button. The baseline hierarchy tree is filled
 * once the window has loaded. PerformAction builds a ParmsUpdateBaseline from the pending edits
 * and runs FilesystemClient.UpdateBaseline through an OperationRunner with a progress dialog. Only
 * an update that finishes without cancellation or error is announced through ScmEventMediator.
 */
namespace com.ibm.team.scm.ui.dialogs {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.labels;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.usercontrols;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.jazzproperties;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.usercontrols.baselinepicker;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Interop;
    
    
    /// <summary>
    /// Interaction logic for BaselinePropertiesDialog.xaml
    /// </summary>
    public partial class BaselinePropertiesDialog : RTCDialog {
        
        /// <summary>
        /// Holds the user's pending edits in its New* properties until PerformAction reads them;
        /// the DTO itself is never modified here.
        /// </summary>
        private BaselineProperties baselineProperties;
        
        /// <summary>
        /// Kept only so it can be passed to OnBaselineUpdated after a successful update.
        /// </summary>
        private DependencyObject parent;
        
        private BaselineDTO baselineDTO;

        /// <summary>
        /// Displays baseline properties
        /// </summary>
        /// <param name="parent">the parent element for the dialog</param>
        /// <param name="baselineDTO">the baseline DTO</param>
        public BaselinePropertiesDialog(DependencyObject parent, BaselineDTO baselineDTO) {
            this.InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.parent = parent;
            // Registers this dialog as the button panel's action handler; PerformAction below is
            // the override that carries out the action.
            this.buttonPanel.SetActionHandler(this);
            this.baselineDTO = baselineDTO;
            this.baselineProperties = new BaselineProperties(this.baselineDTO);
            // Subscribed before the grid is bound, so every edit made through the grid enables the
            // action button.
            this.baselineProperties.PropertiesChanged += new System.EventHandler(this.baselineProperties_PropertiesChanged);
            this.DataContext = baselineProperties;
            // The grid edits the same BaselineProperties instance that PerformAction reads later,
            // so no copying of values is needed.
            this.propertyGrid.SelectedObjects = new object[] {
                    this.baselineProperties};
            this.Loaded += new System.Windows.RoutedEventHandler(this.OnPageLoad);
        }
        
        private void OnPageLoad(object sender, System.Windows.RoutedEventArgs e)
        {
            // The tree is fetched by the DTO's repository URL and item id.
            this.baselineTree.FetchBaselineHierarchy(this.baselineDTO.RepositoryURL, this.baselineDTO.ItemId);
        }
        
        private void baselineProperties_PropertiesChanged(object sender, EventArgs e) {
            // Nothing here disables the button again, so setting a field back to its original text
            // still leaves the action enabled.
            this.buttonPanel.EnableActionButton = true;
        }
        
        public override void PerformAction() {
            // The baseline is identified only by repository URL and item id; name, comment and
            // tags stay unset unless edited.
            var updateParms = new ParmsUpdateBaseline() {
								baseline = new ParmsBaseline() {
									repositoryUrl = this.baselineDTO.RepositoryURL,
									baselineItemId = this.baselineDTO.ItemId
								}};
            // A null New* value means the property was never set through the grid, so that field
            // is left out of the request. If only tags were edited, only tags are sent. An empty
            // string counts as an edit and is sent.
            if ((this.baselineProperties.NewName != null)) {
                updateParms.name = this.baselineProperties.NewName;
            }
            if ((this.baselineProperties.NewDescription != null)) {
                updateParms.comment = this.baselineProperties.NewDescription;
            }
            if ((this.baselineProperties.NewTags != null)) {
                updateParms.tags = this.baselineProperties.NewTags;
            }
            IProgressViewer updateBaselinePropertiesProgress = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_BASELINE_PROPERTIES);
            OperationRunner<object, object> updateBaselinePropertiesRunner = new OperationRunner<object, object>(updateBaselinePropertiesProgress);
            updateBaselinePropertiesRunner.Run(delegate(object nullInput, IProgressMonitor monitor) {
						// Starts a task of 10 work units; the returned monitor replaces the one
						// passed in and is closed in the finally block.
						monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES, 10);
						try {
							FilesystemClient.DefaultInstance.UpdateBaseline(updateParms, null);
							return null;
						}
						finally {
							// Done runs even when UpdateBaseline throws, so the progress task is
							// always ended.
							monitor.Done();
						}
					}, null, delegate(object nullInput, object nullResult, bool isCancelled, Exception error) {
						// On cancellation no error is shown and no update event is raised.
						if (isCancelled) {
							return;
						}
						if ((error != null)) {
							ExceptionHandler.HandleException(SCMUILibraryResources.BASELINE_PROPERTIES_TITLE, SCMUILibraryResources.ERROR_UPDATING_BASELINE, error);
							return;
						}
						// Passes NewName and NewDescription, which are null for unedited fields;
						// tags are not passed.
						ScmEventMediator.DefaultInstance.OnBaselineUpdated(this.parent, this.baselineDTO, baselineProperties.NewName, baselineProperties.NewDescription);
					});
            // Called once Run has returned.
            base.PerformAction();
        }
        
        /// <summary>
        /// Read-only properties read straight from the DTO. Each editable property returns its
        /// pending New* value when one exists, otherwise the DTO value.
        /// </summary>
        private class BaselineProperties {
            
            /// <summary>
            /// Browsable(false) keeps the New* values and CompositeName out of the property grid,
            /// so only the categorised properties appear there.
            /// </summary>
            [Browsable(false)]
            public string NewName { get; private set; }
            
            [Browsable(false)]
            public string NewDescription { get; private set; }
            
            [Browsable(false)]
            public string NewTags { get; private set; }
            
            [Browsable(false)]
            public string CompositeName {
                get {
                    // Built from the baseline id and the DTO's original Name, not from an edited
                    // name.
                    return BaselineWrapper.GetCompositeName(BaselindID, baselineDTO.Name);
                }
            }
            
            private BaselineDTO baselineDTO;
            
            public event EventHandler PropertiesChanged;
            
            public BaselineProperties(BaselineDTO baselineDTO) {
                this.baselineDTO = baselineDTO;
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("BASELINE_ID_PROPERTY")]
            public int? BaselindID {
                get {
                    return this.baselineDTO.Id;
                }
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("CREATOR_PROPERTY")]
            public string Creator {
                get {
                    return this.baselineDTO.CreatorContributorName;
                }
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("CREATED_ON_PROPERTY")]
            public string CreatedOn {
                get {
                    return DateLabelProvider.GetDateLabelFromTimeStamp(this.baselineDTO.CreationDate);
                }
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("MODIFIED_ON_PROPERTY")]
            public string ModifiedOn {
                get {
                    return DateLabelProvider.GetDateLabelFromTimeStamp(this.baselineDTO.ModifiedDate);
                }
            }

            [GlobalCategory("Baseline")]
            [GlobalDisplayName("BASELINE_NAME_PROPERTY")]
            public string BaselineName {
                get {
                    // After an edit the grid shows the new value while the DTO keeps the old one.
                    if ((this.NewName != null)) {
                        return this.NewName;
                    }
                    return this.baselineDTO.Name;
                }
                set {
                    // Stored even when the value equals the original, and it still raises
                    // PropertiesChanged.
                    this.NewName = value;
                    if ((this.PropertiesChanged != null)) {
                        this.PropertiesChanged(this, new EventArgs());
                    }
                }
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("DESCRIPTION_PROPERTY")]
			[EditorAttribute(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
            public string Description {
                get {
                    if ((this.NewDescription != null)) {
                        return this.NewDescription;
                    }
                    return this.baselineDTO.Comment;
                }
                set {
                    this.NewDescription = value;
                    if ((this.PropertiesChanged != null)) {
                        this.PropertiesChanged(this, new EventArgs());
                    }
                }
            }
            
            [GlobalCategory("Baseline")]
            [GlobalDisplayName("BASELINE_TAGS_PROPERTY")]
            public string Tags {
                get {
                    if ((this.NewTags != null)) {
                        return this.NewTags;
                    }
                    return this.baselineDTO.Tags;
                }
                set {
                    this.NewTags = value;
                    if ((this.PropertiesChanged != null)) {
                        this.PropertiesChanged(this, new EventArgs());
                    }
                }
            }
        }
    }
}
