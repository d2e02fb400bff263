using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.scm.ui.wizards.selectionwizard {
    /// <summary>
    /// Shared state for the selection wizard. Subclasses supply the page summary, title and
    /// optional contribution. The pages fill in the chosen source and the components to add,
    /// replace or remove.
    /// </summary>
    public abstract class SelectionWizardData
    {
        public string summary_page_1 { get; protected set; }

        public string title { get; protected set; }

        private WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> componentSearchResultsForBaseline = new WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem>();
        private WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> filteredComponentsForBaseline = new WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem>();

        /// <summary>
        /// The components in the workspace
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_ComponentDetailItem> allComponentsFromWS = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();

        /// <summary>
        /// The baselines of a certain component
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_BaselineItem> allBaselinesForComponent = new WorkerThreadObservableCollection<ListBox_BaselineItem>();

        /// <summary>
        /// The snapshots in the workspace
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_BaselineSetItem> allSnapshotsFromWS = new WorkerThreadObservableCollection<ListBox_BaselineSetItem>();

        /// <summary>
        /// List of owners level 0
        /// </summary>
        private WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem> owners = new WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem>();

        /// <summary>
        /// The components selected from the workspace
        /// </summary>
        private List<ComponentWorkingCopy> selectedComponents = new List<ComponentWorkingCopy>();

        /// <summary>
        /// The baselined components from the selected snapshot
        /// </summary>
        private List<BaselinedComponent> baselinedComponentsFromSelectedSnapshot = new List<BaselinedComponent>();

        /// <summary>
        /// When true, userContribution and radio_button_text must already be set before the page is
        /// constructed, because the page adds and labels them at that point.
        /// </summary>
        public bool hasContribution { get; protected set; }
        private ITeamRepository repository;
        private BasicWorkspaceDetails workspace;

        // user can select the contributed components.
        public UIElement userContribution { get; protected set; }
        public string radio_button_text { get; protected set; }
        /// <summary>
        /// The search criteria to search the component
        /// </summary>
        public ComponentSearchCriteria SearchCriteria
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the repository
        /// </summary>
        public ITeamRepository Repository
        {
            get { return repository; }
        }

        /// <summary>
        /// Repository for searching a component and baselines
        /// </summary>
        public ITeamRepository RepositoryForSelectedComponent
        {
            // Can point to a different repository than Repository, because component and baseline
            // searches may run against another repository.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the workspace
        /// </summary>
        public BasicWorkspaceDetails Workspace
        {
            get { return workspace; }
            set { workspace = value; }
        }

        /// <summary>
        /// Gets or sets the selected workspace
        /// </summary>
        public BasicWorkspaceDetails SelectedWorkspace
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value whether the source to compare with is a baseline
        /// </summary>
        public bool SelectBaselineAsSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value whether the source to compare with is a snapshots
        /// </summary>
        public bool SelectBaselineSetAsSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value whether the source to compare with is the contributed
        /// </summary>
        public bool SelectContributedAsSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the search result components
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> ComponentSearchResultsForBaseline
        {
            get { return componentSearchResultsForBaseline; }
        }

        /// <summary>
        /// ***** BASELINE *****
        ///***** Components from ComponentSearchResults MATCHING seleted owner *****
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> FilteredComponentsForBaseline
        {
            get { return filteredComponentsForBaseline; }
        }

        /// <summary>
        /// All the components from the workspace
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_ComponentDetailItem> AllComponentsFromWS
        {
            get { return allComponentsFromWS; }
        }

        /// <summary>
        /// All the snapshots for Workspace Handle
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_BaselineSetItem> AllSnapshotsFromWS
        {
            get { return allSnapshotsFromWS; }
        }

        /// <summary>
        /// All the Baselines ofr a Component
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_BaselineItem> AllBaselinesForComponent
        {
            get { return allBaselinesForComponent; }
        }

        /// <summary>
        /// All the Owners in SearchResults - lvl0
        /// </summary>
        public WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem> Owners
        {
            get { return owners; }
        }

        /// <summary>
        /// The selected components from the Workspace
        /// </summary>
        public List<ComponentWorkingCopy> SelectedComponents
        {
            get { return selectedComponents; }
        }

        /// <summary>
        /// The component selected
        /// </summary>
        public ListBox_ComponentWithOwnerItem SelectedComponentForBaseline
        {
            get;
            set;
        }

        /// <summary>
        /// The baseline selected
        /// </summary>
        public ListBox_BaselineItem SelectedBaseline
        {
            get;
            set;
        }

        /// <summary>
        /// The snapshot selected
        /// </summary>
        public ListBox_BaselineSetItem SelectedBaselineSet
        {
            get;
            set;
        }

        /// <summary>
        /// Data to display the workspace in a combo box the selected workspace
        /// as well as the recently used workspaces
        /// </summary>
        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData
        {
            get;
            set;
        }

        /// <summary>
        /// Component to replace info in AddComponnetsWizard
        /// </summary>
        public ComponentWorkingCopy ComponentToReplace
        {
            get;
            set;
        }

        /// <summary>
        /// Is adding components with replace in AddComponnetsWizard
        /// </summary>
        public bool ReplaceComponent
        {
            get;
            set;
        }

        /// <summary>
        /// Baselined components from the selected snapshot to add
        /// </summary>
        public List<BaselinedComponent> BaselinedComponentsFromSelectedSnapshot
        {
            get { return baselinedComponentsFromSelectedSnapshot; }
        }

        /// <summary>
        /// Is a component selected
        /// </summary>
        public virtual bool IsComponentSelected
        {
            // An empty list counts as nothing selected. Subclasses may override this to judge
            // selection from other data, such as a baseline or snapshot.
            get { return SelectedComponents != null && SelectedComponents.Count != 0; }
        }

        /// <summary>
        /// Is the data called from an editor
        /// </summary>
        public bool EditorContext
        {
            get;
            set;
        }

        /// <summary>
        /// These list references never change. Callers fill and clear their contents instead of
        /// replacing the lists.
        /// </summary>
        private readonly List<ComponentWorkingCopy> componentsToAdd =
           new List<ComponentWorkingCopy>();
        private readonly List<ComponentWorkingCopy> componentsToReplaceAndAdd =
                new List<ComponentWorkingCopy>();
        private readonly List<BaselinedComponent> componentsToReplaceAndAddFromSnapshot =
                new List<BaselinedComponent>();
        private readonly List<BaselinedComponent> componentsToAddFromBaseline =
                                new List<BaselinedComponent>();
        private readonly List<BaselinedComponent> compToReplaceAndAddFromBaseline =
                new List<BaselinedComponent>();
        /// <summary>
        /// Defaults to true, but the constructor always overwrites it.
        /// </summary>
        private bool isHierarchicalOperation = true;

        public List<ComponentWorkingCopy> ComponentsToAdd
        {
            get
            {
                return componentsToAdd;
            }
        }

        public List<ComponentWorkingCopy> ComponentsToReplaceAndAdd
        {
            get
            {
                return componentsToReplaceAndAdd;
            }
        }

        public bool IsAddAndReplace
        {
            get;
            set;
        }

        /// <summary>
        /// The baselined components from the selected snapshot to replace and add
        /// </summary>
        public List<BaselinedComponent> ComponentsToReplaceAndAddFromSnapshot
        {
            get
            {
                return componentsToReplaceAndAddFromSnapshot;
            }
        }

        /// <summary>
        /// The baselined components to add from selected baselines
        /// </summary>
        public List<BaselinedComponent> ComponentsToAddFromBaseline
        {
            get
            {
                return componentsToAddFromBaseline;
            }
        }

        /// <summary>
        /// The baselined components to replace and add from selected baselines
        /// </summary>
        public List<BaselinedComponent> ComponentsToReplaceAndAddFromBaseline
        {
            get
            {
                return compToReplaceAndAddFromBaseline;
            }
        }

        /// <summary>
        /// Is hierarchical operation
        /// </summary>
        public bool IsHierarchicalOperation
        {
            get { return isHierarchicalOperation; }
            set { isHierarchicalOperation = value; }
        }
        /// <summary>
        /// Key passed in by the caller and kept unchanged on the data.
        /// </summary>
        public string eventsKey;
        /// <summary>
        /// repository must not be null, because its connection info is read here. A null workspace
        /// leaves Workspace null until it is set later.
        /// </summary>
        public SelectionWizardData(ITeamRepository repository, Workspace workspace, string eventsKey, bool editorContext)
        {
            this.repository = repository;
            if (workspace != null)
            {
                // Only the details needed to identify the workspace are kept, together with the
                // URI of the repository it came from.
                this.workspace = new BasicWorkspaceDetails(workspace.ItemId, repository.ConnectionInfo.RepositoryURI, workspace.Name, workspace.Stream, workspace.Owner);
            }
            // Create the picker data
            this.WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(repository, true);

            this.eventsKey = eventsKey;

            hasContribution = false;

            this.EditorContext = editorContext;
            // Replaces the field's default of true with the per-repository setting.
            // IsHierarchicalOperation starts out matching whether component hierarchy is enabled
            // for this repository.
            this.isHierarchicalOperation = ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(repository.ConnectionInfo.RepositoryURI);
        }
    }

    /// <summary>
    /// Groups a workspace with its repository and components. The component list is stored as
    /// given, so later changes made through the caller's reference show up here.
    /// </summary>
    class WorkspaceWithComponents
    {
        internal ITeamRepository Repository { get; private set; }
        internal Workspace Workspace { get; private set; }
        internal List<ComponentWorkingCopy> Components { get; private set; }

        internal WorkspaceWithComponents(ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components)
        {
            this.Repository = repository;
            this.Workspace = workspace;
            this.Components = components;
        }
    }

    /// <summary>
    /// Interaction logic for SelectionWizard_Page1.xaml
    /// </summary>
    public partial class SelectionWizard_Page1 : RTCPage
    {
        SelectionWizardData data;
        bool contributionReady;
        public SelectionWizard_Page1(SelectionWizardController controller)
        {
            this.Controller = controller;
            // WizardData must be a SelectionWizardData, because the as-cast yields null otherwise.
            this.data = Controller.WizardData as SelectionWizardData;
            this.DataContext = data;
            contributionReady = false;

            InitializeComponent();

            ButtonPanel.SetNavigationHandler(this);
            TopStackPanel.PanelSummary = data.summary_page_1;

            // The title replaces the default window title only when it is non-null and non-empty.
            if ((data != null) && (data.title != null) && (data.title.Length != 0))
            {
                WindowTitle = data.title;
            }
           
            // The contribution panel starts disabled and is enabled only when its radio button is
            // checked. Only a FlowTargetList gets the item-count hook; any other contribution
            // leaves Finish as OnSourceSelection sets it.
            if (data.hasContribution == true)
            {
                // The contribution is placed under its radio button and stays disabled until that
                // button is chosen.
                UserContribution.Children.Add(data.userContribution);
                RadioButton_Contributed.Content = data.radio_button_text;
                UserContribution.IsEnabled = false;

                FlowTargetList list = data.userContribution as FlowTargetList;
                if (list != null)
                {
                    ((INotifyCollectionChanged)list._ListBox_FlowTargets.Items).CollectionChanged += new NotifyCollectionChangedEventHandler(SelectionWizard_Page1_CollectionChanged);
                }
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the button's layout space, so the other options
                // do not shift.
                RadioButton_Contributed.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Keeps Finish in step with the contributed list. Finish is enabled only while the list
        /// holds at least one item, and it turns off again when the last one is removed.
        /// </summary>
        void SelectionWizard_Page1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemCollection itemsCollection = sender as ItemCollection;

            ButtonPanel.EnableFinishButton = contributionReady = (itemsCollection != null && itemsCollection.Count > 0);
        }

        /// <summary>
        /// Handles Checked for all four radio buttons. It can fire while InitializeComponent is
        /// still building the page, before ButtonPanel or RadioButton_Contributed are assigned, so
        /// those are null-checked rather than assumed.
        /// </summary>
        private void OnSourceSelection(object sender, RoutedEventArgs e)
        {
            // Every source defaults to Next enabled and Finish disabled. Only the contributed
            // branch below overrides this.
            if (ButtonPanel != null) {
				ButtonPanel.EnableNextButton = true;
				ButtonPanel.EnableFinishButton = false;
			}
			
            if (RadioButton_ComponentBaseline.IsChecked == true)
            {
                data.SelectBaselineAsSource = true;
                data.SelectBaselineSetAsSource = false;
                data.SelectContributedAsSource = false;
            }
            else if (RadioButton_ComponentFromSnapshot.IsChecked == true)
            {
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = true;
                data.SelectContributedAsSource = false;
            }
            else if (RadioButton_ComponentFromWorkspaceStream.IsChecked == true)
            {
                // Workspace or stream as source has no flag of its own. It is encoded as all three
                // flags being false, so any code reading these flags must treat that combination
                // as this choice.
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = false;
                data.SelectContributedAsSource = false;
            }
            else if (RadioButton_Contributed!=null){
                if (RadioButton_Contributed.IsChecked == true)
                {
                    UserContribution.IsEnabled = true;
                    data.SelectBaselineAsSource = false;
                    data.SelectBaselineSetAsSource = false;
                    data.SelectContributedAsSource = true;
                    // A contributed source finishes directly from this page, so Next is turned
                    // off. Finish is allowed only when the contributed list already holds at least
                    // one target.
                    if (ButtonPanel != null) {
                        ButtonPanel.EnableNextButton = false;
                        FlowTargetList list = data.userContribution as FlowTargetList;
                        if ((list != null) &&
                           (list._ListBox_FlowTargets != null) &&
                           (list._ListBox_FlowTargets.Items != null))
                        {
                            ButtonPanel.EnableFinishButton  = list._ListBox_FlowTargets.Items.Count > 0;
                        }
                    }
                }

            }
            // Switching to another source disables the contribution panel again, so its targets
            // cannot be edited while a different source is active.
            if (data.hasContribution && RadioButton_Contributed != null)
            {
                if (RadioButton_Contributed.IsChecked == false)
                {
                    UserContribution.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Runs the controller's pre-operation step with the shared data and passes the result to
        /// its completion callback. HiddenProgressViewer means no progress UI is shown while it
        /// runs.
        /// </summary>
        public override void Finish()
        {
            OperationRunner<SelectionWizardData, bool> runner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
            bool retobj = runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data,
                    ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
        }
    }
}
