using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// First page of the new repository workspace wizard: picks the repository and where the
    /// workspace comes from, a stream it flows to (chosen in the project area tree), a snapshot
    /// (searched on the next page) or nothing (a workspace that only backs up work).
    /// </summary>
    public partial class NewRepositoryWorkspace_Page1 : RTCPage
    {
        private readonly NewWorkspaceWizardData data;
        private readonly List<ComboBox_RepositorySourceItem> repositoryListSource = new List<ComboBox_RepositorySourceItem>();
        private NewWorkspaceStreamDataProvider streamDataProvider;

        public NewRepositoryWorkspace_Page1(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            data = Controller.WizardData as NewWorkspaceWizardData;
            DataContext = data;
            InitializeComponent();
            TopStackPanel.PanelName = Controller.DialogTitle;

            // Streams and their components load in the background when a tree node is expanded.
            PendingChildrenComputer pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            // The repository the wizard was started for comes first, so it is selected by default.
            foreach (ITeamRepository repository in TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories())
            {
                ComboBox_RepositorySourceItem item = new ComboBox_RepositorySourceItem(repository.ConnectionInfo.DisplayName, repository);
                if (data.MyRepository != null && new RepositoryComparer().Equals(repository, data.MyRepository))
                {
                    repositoryListSource.Insert(0, item);
                }
                else
                {
                    repositoryListSource.Add(item);
                }
            }
            ComboBox_Repository.ItemsSource = repositoryListSource;

            // Checked only now, when every control exists; this runs ChooseWorkspaceSource once.
            RadioButton_FlowToStream.IsChecked = true;
            if (repositoryListSource.Count > 0)
            {
                // Raises Repository_SelectionChanged, which fills the tree.
                ComboBox_Repository.SelectedIndex = 0;
            }
            ComboBox_Repository.Focus();
        }

        /// <summary>
        /// Next is the only way on from this page; subclasses narrow when it may be enabled.
        /// </summary>
        internal virtual void EnableNextButton(bool isEnable)
        {
            Button_Next.IsEnabled = isEnable;
        }

        private bool IsRepositoryLoggedIn
        {
            get { return data.MyRepository != null && data.MyRepository.State == TeamRepositoryState.STATE_LOGGED_IN; }
        }

        private void Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_RepositorySourceItem item = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (item == null || item.Handle == null)
            {
                return;
            }
            // A stream of the previous repository no longer applies.
            ClearSeedStream();
            data.TargetRepository = item.Handle;
            Button_Login.IsEnabled = !IsRepositoryLoggedIn;
            RefreshProjectAreas();
            UpdateNextButton();
        }

        private void OnRepositoryLogin(object sender, RoutedEventArgs e)
        {
            if (data.MyRepository != null)
            {
                CommonLoginUtils.Login(this, data.MyRepository);
                Button_Login.IsEnabled = !IsRepositoryLoggedIn;
                RefreshProjectAreas();
                UpdateNextButton();
            }
        }

        /// <summary>
        /// Shows the connected project areas of the selected repository; the tree stays empty
        /// until the repository is logged in.
        /// </summary>
        private void RefreshProjectAreas()
        {
            streamDataProvider = new NewWorkspaceStreamDataProvider(data.MyRepository);
            TreeView_ProjectArea.ItemsSource = IsRepositoryLoggedIn ? streamDataProvider.GetItems() : null;
        }

        private void ChooseWorkspaceSource(object sender, RoutedEventArgs e)
        {
            bool flowToStream = RadioButton_FlowToStream.IsChecked == true;
            TreeView_ProjectArea.IsEnabled = flowToStream;
            data.ShowSnapshotSearchPage = RadioButton_FromSnapshot.IsChecked == true;
            if (flowToStream)
            {
                SelectTreeItem(TreeView_ProjectArea.SelectedItem as NewRepoWSTreeItem);
            }
            else
            {
                ClearSeedStream();
            }
            UpdateNextButton();
        }

        private void TreeView_ProjectArea_Selected(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeNode = e.OriginalSource as TreeViewItem;
            SelectTreeItem(treeNode == null ? null : treeNode.Header as NewRepoWSTreeItem);
            UpdateNextButton();
        }

        /// <summary>
        /// A stream node becomes the seed stream (its repository the target); any other node
        /// clears it.
        /// </summary>
        private void SelectTreeItem(NewRepoWSTreeItem item)
        {
            StreamWorkingCopy stream = item != null && item.Type == NewRepoWSTreeItemType.STREAM ? item.Handle as StreamWorkingCopy : null;
            if (stream == null)
            {
                ClearSeedStream();
            }
            else
            {
                data.SeedStream = stream;
                data.TargetRepository = stream.Repository;
            }
        }

        private void ClearSeedStream()
        {
            // Setting the seed stream turns the components page on; clearing it must turn it off.
            data.SeedStream = null;
            data.ShowComponentsPage = false;
        }

        /// <summary>
        /// A logged-in repository is needed for every choice; flowing to a stream also needs the
        /// stream.
        /// </summary>
        private void UpdateNextButton()
        {
            if (RadioButton_FlowToStream.IsChecked == true)
            {
                EnableNextButton(IsRepositoryLoggedIn && data.SeedStream != null);
            }
            else
            {
                EnableNextButton(IsRepositoryLoggedIn);
            }
        }

        /// <summary>
        /// Runs off the UI thread: the streams of a project area, or the components of a stream.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPUTE_CHILDREN, 100);
            try
            {
                monitor.Worked(10);
                NewRepoWSTreeItem item = parent as NewRepoWSTreeItem;
                NewWorkspaceStreamDataProvider provider = streamDataProvider;
                if (item != null && provider != null)
                {
                    if (item.Type == NewRepoWSTreeItemType.PROJECTAREA)
                    {
                        List<TreeItem> streams = provider.PopulateChildrenStreams(item, true, new SubProgressMonitor(monitor, 80));
                        if (streams.Count == 0)
                        {
                            streams.Add(new NewRepoWSTreeItem(NewWorkspaceStreamDataProvider.NO_STREAMS, NewRepoWSTreeItemType.STREAM, item, null));
                        }
                        return streams;
                    }
                    if (item.Type == NewRepoWSTreeItemType.STREAM && item.Handle is StreamWorkingCopy)
                    {
                        return provider.PopulateChildrenComponents(item, new SubProgressMonitor(monitor, 80));
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
            return new List<TreeItem>();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
