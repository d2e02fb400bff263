using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for RequestBuild.xaml
    /// </summary>
    public partial class RequestBuild : RTCWindow
    {

        #region Global Fields
        /// <summary>
        /// When false, selection no longer enables Edit and Remove, and a double click no longer
        /// opens the editor.
        /// </summary>
        private bool isPropertyChangeAllowed = true;
        private readonly BuildDefinitionWrapper defWrapper;
        /// <summary>
        /// Holds the required source build workspace property apart from the table so it can be
        /// shown as repository data; it stays null when the definition has none.
        /// </summary>
        public BuildPropertyData PvtBuildWorksapceData = null;
        private readonly ObservableCollection<BuildPropertyItem> itemsSource;
        /// <summary>
        /// Every property removed from the table is collected here, so the caller can drop them
        /// from the request.
        /// </summary>
        private List<BuildPropertyData> removedProperties;
        private RequestBuildLogicProvider buildLogicProvider;
        #endregion

        #region Parents and Constructors

        // allow xaml cs file to have access to the build logic provider
        public RequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper,
            RequestBuildLogicProvider buildLogicProvider) 
            : base(parent)
        {
            InitializeComponent();

            // set the build logic provider
            this.buildLogicProvider = buildLogicProvider;
            // Must be set before GetDefintion and SetSubmitButton, because the provider reaches
            // the dialog controls through this reference.
            buildLogicProvider.RequestBuildDlg = this;

            defWrapper = wrapper;

            this.itemsSource = new ObservableCollection<BuildPropertyItem>();
            this.removedProperties = new List<BuildPropertyData>(1);

            buildTextBox.Text = wrapper.Id;
            personalBuildCheckBox.IsChecked = false;
            repoBrowseButton.IsEnabled = false;
            editPropButton.IsEnabled = false;
            removePropButton.IsEnabled = false;
            propertyDescriptionlabel.Text = string.Empty;

            // Both expanders stay disabled until the definition fetch finishes and enables them.
            buildOptionsExpander.IsEnabled = false;
            buildPropertiesExpander.IsEnabled = false;
            //The _isPropertyChangedEnabled is set to true to be used in PropertiesListView_SelectionChanged.
            this.SetPropertyChangeAllowed(true);
            
            // Starts the fetch in the background; the properties are filled later by
            // WorkerCompletedGetDefintion.
            GetDefintion();
            buildLogicProvider.SetSubmitButton();
        }

        # endregion
        # region Setters 
        public void SetBuildOptionsExpander(bool isEnabled)
        {
            buildOptionsExpander.IsEnabled = isEnabled;
        }

        public void SetBuildPropertiesExpander(bool isEnabled)
        {
            buildPropertiesExpander.IsEnabled = isEnabled;
        }

        public void SetBuildOptionsExpanderVisibility(Visibility visibility)
        {
            buildOptionsExpander.Visibility = visibility;
        }

        public void SetSubmitButton(bool isEnabled)
        {
            submitButton.IsEnabled = isEnabled;
        }

        public void SetRepoBrowseButton(bool isEnabled)
        {
            repoBrowseButton.IsEnabled = isEnabled;
        }

        public void SetRepoText(string text)
        {
            repositoryWorksapceTextBox.Text = text;
        }

        # endregion
        # region Getters 

        /// <summary>
        /// Fetches the build definition in the background. The build logic provider fetches the definition
        /// and sets the build properties in the dialog once the fetch has completed.
        /// </summary>
        private void GetDefintion()
        {
                new OperationRunner<BuildDefinitionWrapper, BuildDefinition>(new VsStatusbarProgressViewer(this, BuildUIResourceUtil.FetchingBuildData))
                  .Run(buildLogicProvider.WorkerRunGetDefintion, defWrapper,buildLogicProvider.WorkerCompletedGetDefintion);
        }
    
        /// <summary>
        /// This Method is used to fetch and add all other buildproperty items to the dialog build property table. 
	    /// The buildProperty of kind String are added to the table.
        /// The buildProperty of kind workspace are set to BuildPropertyData (which will be used for repo location)
        /// All other buildProperties are added to the table.
        /// Once the initialization is done the properties are set to the dataContext, so that changes are updated in the dialog.
        /// </summary>
        /// <param name="properties">The BuildProperty items to be added</param>
        public void PopulateProperties(IEnumerable<BuildProperty> properties)
        {
            // A null list still binds the empty collection, so the table is always bound after
            // this call.
            if (null != properties)
            {
                foreach (BuildProperty buildProperty in properties)
                {
                    // Optional string properties are checked first, so they are added as they are,
                    // without the provider.
                    if (!buildProperty.Required && (null != buildProperty.Kind) && BuildPropertyData.STRING_KIND.Equals(buildProperty.Kind))
                    {
                        BuildPropertyItem bpItem = new BuildPropertyItem(new BuildPropertyData(buildProperty.Name,
                            buildProperty.Value, buildProperty.Description,buildProperty.Hidden));
                        this.itemsSource.Add(bpItem);
                    }
                    // Handle build source build workspace properties differently, so we can display repo data
                    else if (!buildProperty.GenericEditAllowed && buildProperty.Required && (null != buildProperty.Kind) && 
                        BuildPropertyData.SOURCE_BUILD_WORKSPACE.Equals(buildProperty.Name) && 
                        BuildPropertyData.WORKSPACE_KIND.Equals(buildProperty.Kind ))
                    {
                        PvtBuildWorksapceData = new BuildPropertyData(buildProperty.Name, buildProperty.Value, 
                                                          buildProperty.Description, buildProperty.Hidden, buildProperty.Kind, false, true);
                        // Marked as updated so it is sent with the request even when the user
                        // leaves it unchanged.
                        PvtBuildWorksapceData.Status = BuildPropertyStatus.UPDATED;   //to make sure its added
                    }
                    else if (shouldDisplayProperty(buildProperty))
                    {
                        BuildPropertyItem bpItem = new BuildPropertyItem(buildLogicProvider.GetBuildPropertyData(buildProperty));
                        this.itemsSource.Add(bpItem);
                    }
                }
            }
            // The table is bound only after all items are added.
            this.propertiesListView.DataContext = this.itemsSource;
        }

        /// <summary>
        /// Decides if a property should be displayed in the Build Property list
        /// 
        /// @param buildProperty
        ///            The build property to check
        /// @return true if the buildProperty should be displayed, false otherwise
        /// </summary>
        public static bool shouldDisplayProperty(BuildProperty buildProperty) {
            // Only generic editable properties are listed, and the scheduled property is always
            // hidden.
            if (null == buildProperty) return false;

            return buildProperty.GenericEditAllowed && !BuildPropertyData.SCHEDULED_PROPERTY.Equals(buildProperty.Name);
        }

        /// <summary>
        /// When the personal build check box is clicked the buildLogicProvider check box click method is called to set the appropriate UI
        /// <param name="sender"> the check box</param>
        /// <param name="e"></param>
        private void personalBuildCheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            buildLogicProvider.PersonalBuildCheckBoxClicked(sender, e);
        }

        /// <summary>
        /// When the submit button is clicked the dialog is closed with a positive result
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void submitButton_Click(Object sender, RoutedEventArgs e)
        {
            // close the dialog and record the success
            this.DialogResult = true;
        }

        /// <summary>
        /// Checks if the personalBuildCheckBox is checked
        /// <returns>true if the personalBuildCheckBox is checked else returns false</returns>
        /// </summary>
        public bool IsPersonalBuild()
        {
            // IsChecked is a nullable bool, so the indeterminate state counts as not checked.
            if (true == this.personalBuildCheckBox.IsChecked) return true;

            return false;
        }

        /// <summary>
        /// Returns the modified and new properties so that they could be appended to the build definition
	    /// </summary>
        /// <returns>Modified and New Properties</returns>
        public List<BuildPropertyData> GetNewModifiedProperties()
        {
            List<BuildPropertyData> modifiedProperties = new List<BuildPropertyData>();
            // The provider adds workspace data first; the base provider adds nothing.
            buildLogicProvider.AddBuildWorkspace(modifiedProperties);

            foreach (BuildPropertyItem bpItem in this.itemsSource)
            {
                // Properties that were loaded and left unchanged are left out, so only changes go
                // with the request.
                if ((bpItem.PropertyData.Status == BuildPropertyStatus.UPDATED) || (bpItem.PropertyData.Status == BuildPropertyStatus.NEW))
                        modifiedProperties.Add(bpItem.PropertyData);

            }
            return modifiedProperties;
        }

        /// <summary>
        /// Returns removed property
        /// </summary>
        /// <returns> removed property</returns>
        public List<BuildPropertyData> GetRemovedProperties()
        {
            return this.removedProperties;
        }
        # endregion

        # region Worker methods
        
        /// <summary>
        /// One of the methods triggered when the Add Property button is clicked. This opens up a new Add Build Property dialog and adds the properties 
        /// </summary>
        private void AddPropButton_Click(object sender, RoutedEventArgs e)
        {
            AddBuildProperty apDialog = new AddBuildProperty(this);

            WPFUtil.ShowModalDialog(apDialog);
            if (apDialog.DialogResult == true)
            {
                BuildPropertyItem bpItem = new BuildPropertyItem(apDialog.GetAddedProperty());
                this.itemsSource.Add(bpItem);
            }
        }

        /// <summary>
        /// One of the methods triggered when the Remove Property button is clicked. This removes the selected property from the list 
        /// </summary>
        private void RemovePropButton_Click(object sender, RoutedEventArgs e)
        {
            BuildPropertyItem item = propertiesListView.SelectedItem as BuildPropertyItem;
            if (item != null)
            {
                // The removed item's data is kept so the caller can learn what was removed.
                this.removedProperties.Add(item.PropertyData);
                this.itemsSource.Remove(item);
            }
        }

        /// <summary>
        /// One of the methods triggered when the Edit Property button is clicked. This opens up a new Edit dialog for the selected property 
        /// </summary>
        private void EditPropButton_Click(object sender, RoutedEventArgs e)
        {
            BuildPropertyItem item = propertiesListView.SelectedItem as BuildPropertyItem;
            EditProperty(item);
        }

        /// <summary>
        /// One of the methods triggered when the the Properties List is Double Clicked. This opens up a new Edit dialog for the selected property 
        /// </summary>
        private void PropertiesListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsPropertyChangeAllowed())
            {
                return;
            }
            // The parents are walked up from the clicked element so a double click on a header or
            // blank area does not open the editor.
            if (!(sender is ListView))
            {
                return;
            }
            DependencyObject source = e.OriginalSource as DependencyObject;
            while (source != null && !(source is ListViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            if (null == source)
                return;
            
            // Opens the current selection, which in single selection mode is the row just clicked.
            EditProperty(propertiesListView.SelectedItem as BuildPropertyItem);
        }

        private void EditProperty(BuildPropertyItem bpItem)
        {
            if (null != bpItem)
            {
                BuildPropertyData buildPropertyData = null;
                // The repository is looked up by the definition URL so the editor can browse items
                // from the same server.
                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(defWrapper.RepositoryURL);

                BuildPropertyEditor bpEditor = BuildPropertyEditorFactory.Instance.
                    GetBuildPropertyEditor(this, teamRepository, bpItem.PropertyData);

                WPFUtil.ShowModalDialog(bpEditor);

                if (bpEditor.DialogResult == true)
                {
                    buildPropertyData = bpEditor.GetEditedProperty();
                    if (null != buildPropertyData)
                    {
                        bpItem.UpdateBuildPropertyData(buildPropertyData);
                        propertyDescriptionlabel.Text = bpItem.Description;
                        // Marked as updated after the edit, so it is returned by
                        // GetNewModifiedProperties even when it was loaded unchanged.
                        bpItem.PropertyData.Status = BuildPropertyStatus.UPDATED;
                    }
                }
            }
        }

        /// <summary>
        /// Method triggered when the properties are changed is the Properties List. If the PropertyChangeAllowed is true only then the
        /// Property List is listened to and triggered. 
        /// </summary>
        private void propertiesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuildPropertyItem bpItem = propertiesListView.SelectedItem as BuildPropertyItem;
            if (null != bpItem)
            {
                propertyDescriptionlabel.Text = bpItem.Description;

                // The description is still shown when edits are not allowed, but Edit and Remove
                // stay disabled.
                if (isPropertyChangeAllowed)
                {
                    editPropButton.IsEnabled = true;
                    removePropButton.IsEnabled = true;
                }
            }
            else
            {
                propertyDescriptionlabel.Text = string.Empty;
                editPropButton.IsEnabled = false;
                removePropButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// if the repository browse button is clicked the buildLogicProvider onRepoBrowseButtonClick method is called
        /// <param name="sender">Repository browse button</param>
        /// <param name="e">Event triggered</param>
        /// </summary>
        protected void repoBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            buildLogicProvider.RepoBrowseButtonClick(sender, e, defWrapper);
        }
		
        #endregion
		
        # region setter methods
        /// <summary>
        /// Setter for isPropertyChangeAllowedvariable.
        /// </summary>
        /// <param name="isPropertyChangeAllowed">Whether properties may be changed</param>
        internal void SetPropertyChangeAllowed(bool isPropertyChangeAllowed)
        {
            this.isPropertyChangeAllowed = isPropertyChangeAllowed;
        }

        #endregion
        #region other methods

        /// <summary>
        /// Disables property button panel and collapses it.
        /// </summary>
        internal void DisablePropertyButtonPanelVisibility()
        {
            // Collapsed as well as disabled, so a locked definition shows no edit buttons at all.
            this.propButtonPanel.IsEnabled = false;
            this.propButtonPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Getter for isPropertyChangeAllowed variable
        /// </summary>
        /// <returns></returns>
        private bool IsPropertyChangeAllowed()
        {
            return this.isPropertyChangeAllowed;
        }

        #endregion
    }
}
