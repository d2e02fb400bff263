/*
 * Hosts the criteria pane of the snapshot query editor and relays its edits into the shared
 * working copy. The controller disables the pane at startup while loading. Once data is ready,
 * InitializeData enables the pane, subscribes to its changes and seeds it. EnableEditorTab and
 * DisableEditorTab switch the whole dock panel on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// Criteria tab of the Query Snapshot Editor; enables and disables its controls.
    /// </summary>
    public partial class SnapshotQueryEditCriteriaTab : UserControl
    {
        private SnapshotQueryEditViewController controller;
        private QueryEditorData editorData;

        //-----------------------------
        // constructors
        //-----------------------------
         public SnapshotQueryEditCriteriaTab()
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, then loads the XAML controls; the controller
        /// reference is needed later for NewFlag.
        /// </summary>
        public SnapshotQueryEditCriteriaTab(SnapshotQueryEditViewController controller) : this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        internal void DisableEditorTab()
        {
            if (Dispatcher != null)
            {
                // Invoke runs the change synchronously on the control's UI thread, so these
                // methods can be called from background operations.
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                    delegate
                    {
                        _Criteria_DockPanel.IsEnabled = false;
                    }
                ));
            }
        }

        internal void EnableEditorTab()
        {
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                    delegate
                    {
                        _Criteria_DockPanel.IsEnabled = true;
                    }
                ));
            }           
        }

        internal void DisableControlsAtStartup()
        {
            criteriaPane.UserControlIsEnabled = false;
        }    

        private void DataLoadedEnableControls()
        {
            criteriaPane.UserControlIsEnabled = true;
            // The repository can be chosen only when controller.NewFlag is true.
            criteriaPane.RepositoryComboIsEnabled = controller.NewFlag;
            // Each call adds another subscription, so a second InitializeData call would run the
            // handler twice per change.
            criteriaPane.PropertyChanged += HandlePropertyChange;
            criteriaPane.Data.PropertyChanged += HandlePropertyChange;
        }

        private void HandlePropertyChange(object sender, PropertyChangedEventArgs args)
        {
            // Only notifications from the pane's data object are acted on; those raised by the
            // pane itself are ignored.
            if (sender == criteriaPane.Data)
            {
                if (args.PropertyName.Equals("SelectedRepository"))
                {
                    // The repository is pushed first, which for a new query also resets the
                    // working copy's owner and visibility.
                    editorData.WorkingCopy.Repository = criteriaPane.Data.SelectedRepository.GetRepository();
                }
                // Any data change rebuilds the criteria and stores them; the cast yields null if
                // the pane returns another criteria type.
                SnapshotSearchCriteria criteria = criteriaPane.Data.GetSearchCriteria() as SnapshotSearchCriteria;
                editorData.WorkingCopy.SearchCriteria = criteria;
            }
        }

        internal void InitializeData(QueryEditorData data)
        {
            DataContext = data;
            // editorData must be set before DataLoadedEnableControls subscribes, because the
            // handler writes through it.
            this.editorData = data;
            DataLoadedEnableControls();
            // Because subscription happens first, any change notifications raised while seeding
            // also reach the working copy.
            criteriaPane.SetInitialInput(data.Repository, data.WorkingCopy.SearchCriteria);
        }

    }
}
