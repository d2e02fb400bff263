/*
 * Hosts the criteria pane for a baseline query editor and keeps the editor's working copy in step
 * with it. The controller builds the tab and disables it at startup. InitializeData then binds it
 * to the editor data, enables the pane and subscribes to change events. From then on, every change
 * to the pane's data is turned into a fresh BaselineSearchCriteria and stored on the working copy.
 * Enabling and disabling the whole tab are marshalled onto the UI thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using System.ComponentModel;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.editors.query {
    /// <summary>
    /// Interaction logic for BaselineQueryEditCriteriaTab.xaml
    /// </summary>
    public partial class BaselineQueryEditCriteriaTab : UserControl {
        /// <summary>
        /// Supplies NewFlag, which decides whether the repository combo can be changed.
        /// </summary>
        private BaselineQueryEditViewController controller;
        /// <summary>
        /// Assigned in InitializeData before any change handler is attached, so
        /// HandlePropertyChange always has a working copy to write into.
        /// </summary>
        private QueryEditorData editorData;

        /// <summary>
        /// Does not call InitializeComponent; the controller constructor chains here and then loads
        /// the XAML itself.
        /// </summary>
        public BaselineQueryEditCriteriaTab() {
        }

        public BaselineQueryEditCriteriaTab(BaselineQueryEditViewController controller)
            : this()
        {
            this.controller = controller;
            // Loads the XAML only after the controller is stored.
            InitializeComponent();
        }

        internal void DisableEditorTab()
        {
            // Dispatcher.Invoke runs the change synchronously on the UI thread, so this can be
            // called from a worker thread; the caller blocks until the panel is updated.
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    this._Criteria_DockPanel.IsEnabled = false;
                }));
            }
        }

        internal void EnableEditorTab()
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    this._Criteria_DockPanel.IsEnabled = true;
                }));
            }
        }

        internal void DisableControlsAtStartup() {
            // Keeps the pane inert until InitializeData has supplied the data.
            criteriaPane.UserControlIsEnabled = false;
        }

        private void DataLoadedEnableControls() {
            criteriaPane.UserControlIsEnabled = true;
            // The combo is editable exactly when controller.NewFlag is true.
            criteriaPane.RepositoryComboIsEnabled = controller.NewFlag;
            // The same handler serves both sources, but it reacts only to events raised by the
            // pane's Data.
            criteriaPane.PropertyChanged += HandlePropertyChange;
            criteriaPane.Data.PropertyChanged += HandlePropertyChange;
        }

        private void HandlePropertyChange(object sender, PropertyChangedEventArgs args) {
            // Events raised by the pane itself reach this handler and are ignored.
            if (sender == criteriaPane.Data) {
                // if this is the repo changing then update the repo in the working copy
                if (args.PropertyName.Equals("SelectedRepository")) {
                    editorData.WorkingCopy.Repository = criteriaPane.Data.SelectedRepository.GetRepository();
                }

                // Any change to the pane data rebuilds the whole criteria object; the cast gives
                // null if the pane returns another criteria type.
                BaselineSearchCriteria newSearchCriteria = criteriaPane.Data.GetSearchCriteria() as BaselineSearchCriteria;
                editorData.WorkingCopy.SearchCriteria = newSearchCriteria;
            }
        }

        internal void InitializeData(QueryEditorData data) {
            this.DataContext = data;
            this.editorData = data;
            // The handlers are attached before SetInitialInput, so any change events it raises on
            // the pane data are copied back into the working copy.
            DataLoadedEnableControls();

            criteriaPane.SetInitialInput(data.Repository, data.WorkingCopy.SearchCriteria);
        }
    }
}
