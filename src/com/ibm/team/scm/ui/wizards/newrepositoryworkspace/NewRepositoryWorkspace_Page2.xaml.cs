
/*
 * Lets the user name and describe a new repository workspace and, when the wizard is seeded from a
 * stream, pick or log into the repository it will live in. The constructor fills the repository
 * combo box, with the wizard's current repository first and a new-connection entry last, proposes
 * a default name not already used by the user's workspaces, and sets the Next, Back and Finish
 * buttons. Building that name calls GetMyWorkspaces, which runs go under a blocking progress
 * dialog. go fetches the user's existing workspaces into myWorkspaces and, for a stream seed, the
 * server's proposed configuration. The text, selection and login handlers then keep
 * data.WorkspaceName, data.MyRepository and the Next button in step, and Cleanup removes the login
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Serialization;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using Context = com.ibm.team.foundation.core.operationrunner.OperationRunner<
		com.ibm.team.scm.ui.wizards.newrepositoryworkspace.NewWorkspaceWizardData, System.Object>;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.rich.rest.dto;

using com.ibm.team.process.ui;
using com.ibm.team.process.ui.authentication;

using com.ibm.team.scm.ui.resources;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
	public partial class NewRepositoryWorkspace_Page2 : RTCPage
	{
		/// <summary>
		/// Items of the repository combo box, exposed both as a public field and through the
		/// property below; it is bound as ItemsSource only when the wizard has a seed stream.
		/// </summary>
		public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> _RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();
		public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource { get { return _RepositoryListSource; } }

        /// <summary>
        /// Wizard state shared with the controller and the other pages; this page reads and writes
        /// the name, description, repository and configuration data through it.
        /// </summary>
        private readonly NewWorkspaceWizardData data;

        public NewRepositoryWorkspace_Page2(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            data = Controller.WizardData as NewWorkspaceWizardData;
            // The data context is set before InitializeComponent so the page's bindings resolve
            // against the wizard data from the start.
            DataContext = data;

            InitializeComponent();

            // Repository choice and login are shown only when creating from a stream; otherwise
            // those controls keep their markup visibility and the list stays unbound.
            if (data.SeedStream != null) {
                Label_Summary.Text = SCMUILibraryResources.Create_Workspace_From_Stream_Summary;
 
                TextBlock_Repository.Visibility = Visibility.Visible;
                ComboBox_Repository.Visibility = Visibility.Visible;
                Button_Login.Visibility = Visibility.Visible;
                
                ComboBox_Repository.ItemsSource = RepositoryListSource;
                // The login subscription is made only in this branch, so logins are only tracked
                // when the repository list is shown.
                SetupSubscriptions();

				RepositoryListSource.Clear();
                List<ITeamRepository> foundRepositories = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                foreach (ITeamRepository repository in foundRepositories)
                {
                    string labelText = repository.ConnectionInfo.DisplayName;

                    ComboBox_RepositorySourceItem newItem = new ComboBox_RepositorySourceItem(labelText, repository);
                    // The wizard's current repository goes to the front so that selecting index 0
                    // below picks it; for repositories A, B, C with B current, the list becomes B,
                    // A, C.
                    if (new RepositoryComparer().Equals(repository, data.MyRepository))
                    {
                        RepositoryListSource.Insert(0, newItem);
                    }
                    else
                    {
                        RepositoryListSource.Add(newItem);
                    }
                }
                if (RepositoryListSource.Count == 0)
                {
                    // Disable the go to next page button, until user logins to a repository.
                    Button_Next.IsEnabled = false;
                }

                // Add the object to launch a request for a new repository connection which controls subsequent UI elements.
                RepositoryListSource.Add(new ComboBox_RepositorySourceItem(SCMUILibraryResources.NEW_DROPDOWN, new DummyTeamRepository()));
                // Selecting index 0 raises SelectionChanged. If no repositories were found, index
                // 0 is the new-connection entry, so the handler opens the connection dialog at
                // once.
                ComboBox_Repository.SelectedItem = RepositoryListSource[0];
                ComboBox_Repository.SelectedIndex = 0;
                ComboBox_Repository.Focus();
            }

            // Setting Text raises RepositoryWorkspaceName_TextChanged, which stores the name in
            // data.WorkspaceName and may fetch workspaces, so the checks below already see the
            // stored name.
            TextBox_RepositoryWorkspaceName.Text = String.IsNullOrEmpty(data.WorkspaceName) ? GetDefaultName() : data.WorkspaceName;

            // Populate the repository workspace description.
            if (data.WorkspaceDescription != null)
            {
                TextBox_RepositoryWorkspaceDescription.Text = data.WorkspaceDescription;
            }

            // Finish stays disabled on this page; the error path in GetWorkspacesComplete also
            // turns it off.
            Button_Finish.IsEnabled = false;

            // Don't allow empty string for the name of the workspace.
            // Also don't allow next if no repository is specified, since we don't want the user to advance past this page with a *NULL repository * and *empty workspace name*
            if ((data.WorkspaceName  == null ) || data.WorkspaceName.Trim().Length == 0)
            {
                Button_Next.IsEnabled = false;
            }
            else
            {
                // Next needs a repository that is set and connected. The TextChanged handler
                // raised by setting the name above may already have set this button.
                Button_Next.IsEnabled = (data.MyRepository != null) && (data.MyRepository.State == TeamRepositoryState.Connected);
            }

            // If the workspace source page is not open/reachable from this page, don't allow a back button push.
            if (!data.ShowWorkspaceSourcePage)
            {
                // With no source page to return to, Back is disabled for the whole life of the
                // page.
                Button_Back.IsEnabled = false;
            }

            TextBox_RepositoryWorkspaceName.Focus();
        }

        /// <summary>
        /// Fetches workspaces first, because go also sets data.ConfigurationData, which decides the
        /// base name. The base is the server's proposed name, else a stream-tagged name, else the
        /// plain default. While the candidate is taken, a counter from 2 is appended straight to
        /// the base with no separator. For example, with "Dev" and "Dev2" taken, the result is
        /// "Dev3".
        /// </summary>
        private string GetDefaultName()
        {
            GetMyWorkspaces();
            string name = null;
            if (data.ConfigurationData != null) {
                name = data.ConfigurationData.ProposedName;
            } else if (data.SeedStream != null) {
                name = string.Format(SCMUILibraryResources.WORKSPACE_TAG_FOR_DEFAULT_NAME, data.SeedStream.DTO.Name);
            } else {
                name = SCMUILibraryResources.DEFAULT_WORKSPACE_NAME;
            }
            // With no existing workspaces, or when the fetch failed and left the list null, the
            // base name is used unchanged.
            if (myWorkspaces == null || myWorkspaces.Count == 0)
            {
                return name;
            }
            
            bool checkNext = true;
            int nameInt = 2;
            string currentName = name;
            while (checkNext)
            {
                checkNext = DoesWorkspaceNameExist(name);
                if (checkNext)
                {
                    name = currentName + (nameInt);
                    nameInt = nameInt + 1;
                }
            }
            return name;

        }

        /// <summary>
        /// Exact, case-sensitive match against each workspace DTO name. Returns false when the name
        /// is null or the workspaces have not been fetched.
        /// </summary>
        private bool DoesWorkspaceNameExist(string name)
        {
            if (name != null && myWorkspaces != null)
            {
                foreach (WorkspaceWorkingCopy wkspace in myWorkspaces)
                {
                    if (name.Equals(wkspace.DTO.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Null means not fetched. GetMyWorkspaces resets it to null before each fetch, so after a
        /// failed fetch the next non-blank TextChanged fetches again.
        /// </summary>
        List<WorkspaceWorkingCopy> myWorkspaces = null;
        private void GetMyWorkspaces()
        {
            myWorkspaces = null;
            ProgressMonitorDialog pDialog = new ProgressMonitorDialog(
                Controller.Parent,
                SCMUILibraryResources.FETCHING_WORKSPACES_TITLE);

            Context context = new Context(pDialog);
            // GetDefaultName and the TextChanged handler read myWorkspaces right after this call,
            // so the run is made blocking. The fetch uses data.MyRepository as it stands when this
            // is called.
            context.IsBlocking = true;
            context.Run(go, data, GetWorkspacesComplete);
        }

        /// <summary>
        /// Runs as the operation body. It splits 100 progress units into 10 at the start, 40 for
        /// the workspace query, 40 for the configuration query and 10 in finally, so the monitor is
        /// completed even when a query throws. It returns no result; its output is left in
        /// myWorkspaces and wizardData.ConfigurationData.
        /// </summary>
        private object go(NewWorkspaceWizardData wizardData, 
                          IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor, 
                SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 
                100);
            try
            {
                monitor.Worked(10);
                // Find out if we currently have any workspaces available to me so that the default name can be more unique.
                myWorkspaces = WorkspaceRegistry.DefaultInstance.GetCurrentContributorRepositoryWorkspaces(wizardData.MyRepository, new SubProgressMonitor(monitor, 40));
                // Cleared first so that without a seed stream, or when the configuration fetch
                // fails, GetDefaultName falls back to the other name choices instead of a stale
                // proposal.
                wizardData.ConfigurationData = null;
		        if (wizardData.SeedStream != null) {
		            wizardData.ConfigurationData = FetchNewWorkspaceConfigurationData(wizardData.SeedStream, new SubProgressMonitor(monitor, 40));
		        } 
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

			return null;

        }

        /// <summary>
        /// Asks the server for new-workspace configuration for the stream through its project
        /// area's parent. A TeamRepositoryException is logged as a warning and yields null, which
        /// GetDefaultName treats as having no proposed name.
        /// </summary>
        protected ScmNewWorkspaceConfigurationData FetchNewWorkspaceConfigurationData(
        		StreamWorkingCopy stream,
                IProgressMonitor monitor) {
            try {
                ProjectAreaWorkingCopy pa = stream.ParentProjectArea;
                return ScmClient.DefaultInstance.GetNewWorkspaceConfigurationData(
                        pa.Parent, stream.DTO.ItemId, monitor);
            } catch (TeamRepositoryException e) {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
            }
            return null;
        }

        /// <summary>
        /// Completion callback of the run. Only errors are acted on: they are reported, and the
        /// button that would move on is disabled. That is Finish without a seed stream and Next
        /// with one. A cancelled or successful run changes nothing here.
        /// </summary>
        private void GetWorkspacesComplete(
        		NewWorkspaceWizardData wizardData,
        		Object result,
                bool isCancelled,
                Exception error) {

            if (error != null) {
                ExceptionHandler.Handle(
                        Controller.Parent,
                        SCMUILibraryResources.FETCHING_WORKSPACES_TITLE,
                        SCMUILibraryResources.FETCHING_WORKSPACES_ERROR,
                        error);

                if (wizardData.SeedStream == null) {
                    Button_Finish.IsEnabled = false;
                } else {
                    Button_Next.IsEnabled = false;
                }

				return;
            }

			return;
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
			// Clear the stored workspace name since it was autopopulated not entered by the user...
			data.WorkspaceName = String.Empty;
            GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // Navigation follows the controller's page order; Back additionally clears the stored
            // name first.
            GoNext();
        }

		private void OnClickCancelButton(object sender, RoutedEventArgs e)
		{
			Cancel();
		}

        /// <summary>
        /// Hands the Finished result and the shared wizard data back to the controller, which ends
        /// the wizard.
        /// </summary>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            WizardResult retValue = WizardResult.Finished;
            Controller.OnReturn(this, new WizardReturnEventArgs(retValue, Controller.WizardData));
        }

        /// <summary>
        /// A non-blank name fetches workspaces if they are not yet loaded and swaps the summary for
        /// a warning when the name is already taken. It then stores the name as typed, untrimmed,
        /// and enables Next only for a connected repository. A blank or whitespace-only name such
        /// as "   " clears the stored name and disables Next.
        /// </summary>
        private void RepositoryWorkspaceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            //null string will cause null pointer exception
            if (TextBox_RepositoryWorkspaceName.Text != null && TextBox_RepositoryWorkspaceName.Text.Trim().Length > 0)
            {
                if (myWorkspaces == null)
                {
                    GetMyWorkspaces();
                }

                if (DoesWorkspaceNameExist(TextBox_RepositoryWorkspaceName.Text))
                {
                    Label_Summary.Visibility = Visibility.Collapsed;
                    _image.Visibility = Visibility.Visible;
                    Warning_Block.Visibility = Visibility.Visible;
                }
                else
                {
                    _image.Visibility = Visibility.Collapsed;
                    Warning_Block.Visibility = Visibility.Collapsed;
                    Label_Summary.Visibility = Visibility.Visible;
                }
                data.WorkspaceName = TextBox_RepositoryWorkspaceName.Text;
                Button_Next.IsEnabled = (data.MyRepository != null ) && (data.MyRepository.State == TeamRepositoryState.Connected);
            }
            else
            {
                data.WorkspaceName = String.Empty;
                Button_Next.IsEnabled = false;
            }
            
        }

        /// <summary>
        /// Stores the description on every change; unlike the name, a blank description does not
        /// affect any button.
        /// </summary>
        private void RepositoryWorkspaceDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
			// Clearing the box to empty stores the empty description in data.
			if (TextBox_RepositoryWorkspaceDescription.Text != null)
            {
                data.WorkspaceDescription = TextBox_RepositoryWorkspaceDescription.Text;
            }
        }

		/// <summary>
		/// Copies the chosen item's repository into data.MyRepository. Choosing the new-connection
		/// entry opens the connection dialog and, on success, adds and selects the new repository.
		/// Finally the Login and Next buttons are set from the connection state.
		/// </summary>
		private void ComboBox_Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox_RepositorySourceItem currentItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (currentItem != null)
            {
                data.MyRepository = currentItem.Handle;
                if (data.MyRepository != null)
                {
                    if (data.MyRepository is DummyTeamRepository)
                    {
                        // The dummy comboBox item indicates we are starting the process of logging into a new server.
                        // A dialog is opened to create the new repository connection.
                        // Remember to switch over to the new connection after the dialog exits...
                        data.MyRepository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);   // Will return null if they use the dialog to back out, and no new connections exist
                        if (data.MyRepository == null)
                        {
                            // Since the workspace page has been entered with a null repository, disable the go to next page button until the user picks a valid repository.
                            Button_Next.IsEnabled = false;
                            return;
                        }
                        else
                        {
                          // Add the new repository to the comboBox items (list) and make it the current item/selection.
                          string labelText = data.MyRepository.ConnectionInfo.DisplayName;
                          ComboBox_RepositorySourceItem newItem = new ComboBox_RepositorySourceItem(labelText, data.MyRepository);

                          // The new entry goes just before the last item so the new-connection
                          // entry stays at the end; for A, B, New it becomes A, B, C, New.
                          RepositoryListSource.Insert(RepositoryListSource.Count - 1, newItem);
                          // Changing SelectedItem re-enters this handler for the new item, which
                          // sets the buttons for it; this call then continues with the same
                          // repository.
                          ComboBox_Repository.SelectedItem = newItem;
                        }
                    }
                    // Disable and enable some UI depending on the selection state.
                    if (data.MyRepository.State != TeamRepositoryState.Connected)
                    {
                        Button_Login.IsEnabled = true;
                        Button_Next.IsEnabled = false;
                    }
                    else
                    {
                        Button_Login.IsEnabled = false;
                        if (!string.IsNullOrEmpty(data.WorkspaceName)) //if the name is not blank, we should enable the button
                        {
                            Button_Next.IsEnabled = true;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Logs into the selected repository; the button states are updated later by
        /// Repository_LoggedIn when the mediator reports the login.
        /// </summary>
        private void OnRepositoryLogin(object sender, RoutedEventArgs e)
        {
            ComboBox_RepositorySourceItem currentItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (currentItem != null)
            {
                data.MyRepository = currentItem.Handle;
                if (data.MyRepository != null)
                {
                    CommonLoginUtils.Login(this, data.MyRepository);
                    // No need to check the status of the connection login here since the Repository_LoggedIn() subscription handles that...
                }
            }
        }

        /// <summary>
        /// Parameterless delegate type used to hand the anonymous handler to Dispatcher.Invoke.
        /// </summary>
        public delegate void RepositoryEventHandlingUIThread();

        /// <summary>
        /// The mediator may raise this on any thread, so the body is marshalled to the UI thread
        /// with a synchronous Invoke. It acts only when the page is loaded and the logged-in
        /// repository equals the selected one: it then disables Login and, if a non-blank name is
        /// stored, enables Next.
        /// </summary>
        private void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Setting up Repository_LoggedIn event handler");
            RepositoryEventHandlingUIThread repositoryLoggedIn = delegate
                                                                {   
                                                                    try
                                                                    {
                                                                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Setting up Repository_LoggedIn event handler");
                                                                        if (IsLoaded)
                                                                        {
                                                                            ComboBox_RepositorySourceItem currentItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
                                                                            if (currentItem != null)
                                                                            {
                                                                                data.MyRepository = currentItem.Handle;
                                                                                // The new-connection entry carries no real
                                                                                // connection, so a login event never matches it.
                                                                                if (data.MyRepository is DummyTeamRepository == false)
                                                                                {
                                                                                    if (new RepositoryComparer().Equals(data.MyRepository, e.repository))
                                                                                    {
                                                                                        Button_Login.IsEnabled = false;
                                                                                        // Reset next button if a workspace name has been entered
                                                                                        if (data.WorkspaceName != null && data.WorkspaceName.Trim().Length > 0)
                                                                                        {
                                                                                           Button_Next.IsEnabled = true;
                                                                                        } 
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    finally
                                                                    {
                                                                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Exiting Repository_LoggedIn event handler");
                                                                    }
                                                                };
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Done setting up Repository_LoggedIn event handler");

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Invoking Repository_LoggedIn event handler");
            base.Dispatcher.Invoke(DispatcherPriority.Normal, repositoryLoggedIn);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "NewRepositoryWorkspace_Page2: Done invoking Repository_LoggedIn event handler");
        }

        /// <summary>
        /// Unsubscribes from the mediator before the base cleanup so login events stop reaching
        /// this page once the wizard is done with it.
        /// </summary>
        public override void Cleanup()
        {
            RemoveSubscriptions();
            base.Cleanup();
        }

        private void SetupSubscriptions()
        {
            mediator.RepositoryLoggedIn += Repository_LoggedIn;
        }

        private void RemoveSubscriptions()
        {
            mediator.RepositoryLoggedIn -= Repository_LoggedIn;
        }
        /// <summary>
        /// Initialized with the field, before the constructor body runs, so SetupSubscriptions can
        /// use it from the constructor.
        /// </summary>
        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();

    }
}
