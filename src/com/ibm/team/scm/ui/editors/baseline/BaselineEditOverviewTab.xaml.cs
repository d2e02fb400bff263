/*
 * Lets the user edit a baseline's tags, description and custom attributes, shows its hierarchy
 * tree, and writes text edits back into a BaselineEditorData object. The owning controller calls
 * DisableControlsAtStartup during layout, then calls InitializeData whenever fresh data arrives,
 * and CleanUp at the end. The change handlers copy text into the data and raise page-dirty on the
 * controller, but only once it reports Loaded.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.usercontrols;

using com.ibm.team.scm.ui.usercontrols.baselinepicker;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.scm.ui.editors.baseline
{
    /// <summary>
    /// Interaction logic for BaselineEditOverviewTab.xaml
    /// </summary>
    public partial class BaselineEditOverviewTab : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Replaced on every InitializeData call; the text change handlers write into whichever
        /// object is current.
        /// </summary>
        private BaselineEditorData editorData;
        private readonly BaselineEditViewController controller;
        /// <summary>
        /// Set by the first InitializeData call so that later calls detach the text box handlers
        /// before attaching them again, keeping one handler per event.
        /// </summary>
        bool initialized;

        public BaselineEditOverviewTab()
        {
        }

        /// <summary>
        /// The parameterless constructor does not call InitializeComponent, so this one is the one
        /// that creates the XAML controls.
        /// </summary>
        public BaselineEditOverviewTab(BaselineEditViewController controller)
            : this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        /// <summary>
        /// Can be called repeatedly. Each call rebinds DataContext, restarts the hierarchy fetch
        /// for the baseline's item id, hands the custom attribute collection to the table, and
        /// re-enables the inputs that DisableControlsAtStartup turned off.
        /// </summary>
        internal void InitializeData(BaselineEditorData data)
        {
            this.editorData = data;
            this.DataContext = editorData;
            _TextBox_BaselineTags.Text = data.Tags;
            _TextBox_BaselineDescription.Text = data.Description;

            baselineTree.ClearResultSection();
            baselineTree.FetchBaselineHierarchy(editorData.Repository.ConnectionInfo.RepositoryURI,
                    editorData.ItemId);

            _Custom_Attribute_Table.SetData(editorData.CustomAttributesListSource);

            _TextBox_BaselineDescription.IsEnabled = true;
            _TextBox_BaselineTags.IsEnabled = true;
            _Custom_Attributes_Group_Box.IsEnabled = true;

            // On a repeat call, the previous handlers are still attached when the Text assignments
            // above run. If the controller is Loaded, they copy the same values into the new data
            // and raise page-dirty.
            if (initialized)
            {
                RemoveSubscriptions();
            }
            initialized = true;
            SetupSubscriptions();
        }

        internal void CleanUp()
        {
            RemoveSubscriptions();
        }

        private void SetupSubscriptions()
        {
            _TextBox_BaselineTags.TextChanged += new System.Windows.Controls.TextChangedEventHandler(BaselineTagsChanged);
            _TextBox_BaselineDescription.TextChanged += new System.Windows.Controls.TextChangedEventHandler(BaselineDescriptionChanged);
            editorData.CustomAttributesListSource.CollectionChanged += new NotifyCollectionChangedEventHandler(CustomAttributesListSource_CollectionChanged);
        }

        /// <summary>
        /// Removal works by delegate equality, so a new delegate for the same method detaches the
        /// earlier one. The null check covers CleanUp being called before any data was set.
        /// </summary>
        private void RemoveSubscriptions()
        { 
            _TextBox_BaselineTags.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(BaselineTagsChanged);
            _TextBox_BaselineDescription.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(BaselineDescriptionChanged);
            if (editorData != null)
            {
                editorData.CustomAttributesListSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(CustomAttributesListSource_CollectionChanged);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the change on the control's dispatcher thread and blocks until it
        /// is done. This lets a caller on another thread use it.
        /// </summary>
        internal void DisableEditorTab()
        {
            if(this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new System.Threading.ThreadStart(
                                                        delegate()
                                                        {
                                                            _Overview_DockPanel.IsEnabled = false;
                                                        }
                                                    )
                                                );
            }
        }

        internal void EnableEditorTab()
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new System.Threading.ThreadStart(
                                                        delegate()
                                                        {
                                                            _Overview_DockPanel.IsEnabled = true;
                                                        }
                                                    )
                                                );
            }
        }
        /// <summary>
        /// Turns off only the three editable areas, not the whole panel; InitializeData turns them
        /// back on.
        /// </summary>
        internal void DisableControlsAtStartup()
        {
            _TextBox_BaselineDescription.IsEnabled = false;
            _TextBox_BaselineTags.IsEnabled = false;
            _Custom_Attributes_Group_Box.IsEnabled = false;
        }
        internal BaselineEditorData getEditorData()
        {
            return editorData;
        }

        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
        }

        /// <summary>
        /// The Loaded check keeps text set during loading from marking the page dirty. A null Text
        /// is stored as an empty string.
        /// </summary>
        private void BaselineTagsChanged(object sender, TextChangedEventArgs e)
        {
            if (this.controller.Loaded)
            {
                this.editorData.Tags = _TextBox_BaselineTags.Text == null ? String.Empty : _TextBox_BaselineTags.Text;
                this.controller.RaisePageDirty(sender, e);
            }
        }

        private void BaselineDescriptionChanged(object sender, TextChangedEventArgs e)
        {
            if (this.controller.Loaded)
            {
                this.editorData.Description = _TextBox_BaselineDescription.Text == null ? String.Empty : _TextBox_BaselineDescription.Text;
                this.controller.RaisePageDirty(sender, e);
            }
        }

        /// <summary>
        /// The collection already belongs to the data, so nothing is copied; only page-dirty is
        /// raised, under the same Loaded guard.
        /// </summary>
        private void CustomAttributesListSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.controller.Loaded)
            {
                this.controller.RaisePageDirty(sender, e);
            }
        }

        internal void ShowCustomAttributesControl()
        {
        }
    }
}
