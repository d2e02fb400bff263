/*
 * Lets the user pick a target component under a stream in a project-area tree, or choose to back
 * up work instead, and records that choice in the shared wizard output. The tree loads lazily:
 * expanding a node makes PendingChildrenComputer call PopulateInBackground, which fetches streams
 * for a project area or components for a stream. A component made with the New Component button
 * before its stream's children are loaded is queued in pendingNewComponents and merged in when
 * that stream is populated; otherwise it goes straight into the tree. Tree selection and the radio
 * buttons decide whether the action button is enabled, and FinalizePageOutput must run before Next
 * or Finish so the output matches the choice.
 */
using com.ibm.team.foundation.ui.wizards;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Data;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Interaction logic for SelectStreamPage.xaml
	/// </summary>
	public partial class SelectStreamPage : OverridePageFunction
	{
		ShareWizardInput wizardInput;
		/// <summary>
		/// The constructor always replaces this initializer with the caller's shared output object.
		/// </summary>
		ShareWizardOutput wizardOutput = new ShareWizardOutput();
		const string STREAM_DATA = "streamData";
		/// <summary>
		/// Looked up with TryFindResource in PopulateInBackground, where it is expected to be an
		/// ObjectDataProvider wrapping a NewWorkspaceStreamDataProvider.
		/// </summary>
		const string STREAM_DATA_PROVIDER = "streamDataProvider";
		/// <summary>
		/// Passed as the second constructor argument of every ComponentWorkingCopy this page
		/// creates.
		/// </summary>
		const string NEW_COMPONENT = "new";
		private PendingChildrenComputer pendingChildrenComputer;
		/// <summary>
		/// Keyed by the parent stream's ItemId and created only when the first component has to be
		/// queued, so it can be null.
		/// </summary>
		private Dictionary<string, List<ComponentWorkingCopy>> pendingNewComponents;
		private NewWorkspaceStreamDataProvider streamDataProvider;

		public SelectStreamPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
		{
			this.streamDataProvider = new NewWorkspaceStreamDataProvider(wizardOutput.Repository);
			// Registered before InitializeComponent, so the resource already exists while the
			// markup is loaded.
			this.Resources.Add(STREAM_DATA, this.streamDataProvider);
			InitializeComponent();

			this.wizardInput = wizardInput;
			this.wizardOutput = wizardOutput;

			switch (wizardInput.ShareType)
			{
				case ShareTypes.FOLDER:
					this.WindowTitle = SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
					break;
				case ShareTypes.FILE:
					this.WindowTitle = SCMUILibraryResources.SHARE_FILE_IN_JAZZ_TITLE;
					break;
			}

			if (!wizardInput.ShowConnect2PaButton)
			{
				this.Button_ConnectToPA.IsEnabled = false;
				this.Button_ConnectToPA.Visibility = System.Windows.Visibility.Collapsed;
			}

			this.pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
			this.pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
			// Expanded events from any tree item bubble up to the page and are handed to the
			// computer, which then calls PopulateInBackground for that node.
			this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));

			// A single file share ends on this page, so Finish replaces Next, the same condition
			// ActionButton uses.
			if (wizardInput.ShareType == ShareTypes.FILE && wizardInput.ShareRoots.Count == 1)
			{
				this.nextButton.IsEnabled = false;
				this.finishButton.IsEnabled = true;
			}
		}
		
		/**
		 * Called when TreeView_ProjectArea item is selected. Updates the enablement and radio buttons based on choice
		 * @param sender The event sender
		 * @param e Contains event data, identifies the selected tree item
		 */
		public void TreeView_ProjectArea_Selected(object sender, RoutedEventArgs e)
		{
			// Selecting any tree node switches the page back to flowing to a stream before
			// enablement is re-evaluated.
			RadioButton_FlowToStream.IsChecked = true;
			RadioButton_BackupWork.IsChecked = false;

			TreeViewItem treeNode = (TreeViewItem)e.OriginalSource;
			TreeItem projectiItem = (TreeItem)treeNode.Header;
			NewRepoWSTreeItem_Selected(projectiItem as NewRepoWSTreeItem);
		}

		private void newComponentButton_Click(object sender, RoutedEventArgs e)
		{
			NewRepoWSTreeItem parent = this.TreeView_ProjectArea.SelectedItem as NewRepoWSTreeItem;
			if (parent != null)
			{
				SelectComponentPage.ComponentInput input = new SelectComponentPage.ComponentInput(SCMUILibraryResources.NEW_COMPONENT_INPUT);
				InputDialog dialog = new InputDialog(sender as System.Windows.DependencyObject, SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE, SCMUILibraryResources.ENTER_COMPONENT_NAME, input);
				WPFUtil.ShowModalDialog(dialog);

				// A cancelled or empty dialog result creates nothing.
				if (dialog.Result != null && dialog.Result.Length > 0)
				{
					ComponentOwnerWorkingCopy visibility = new ComponentOwnerWorkingCopy(null, null);
					ComponentWorkingCopy newComponent = new ComponentWorkingCopy(this.wizardOutput.Repository, NEW_COMPONENT, dialog.Result, new SourceArtifactVisibility(null, null), visibility);
					// The button is enabled only when the selected item's Handle is a
					// StreamWorkingCopy (see NewRepoWSTreeItem_Selected), so the cast has a stream
					// to work with.
					StreamWorkingCopy stream = parent.Handle as StreamWorkingCopy;
					newComponent.Parent = stream.DTO;

					// While the stream's children are unloaded, the new component is queued under
					// the stream's ItemId for PopulateInBackground to pass on; once they are
					// loaded it is inserted into the tree directly.
					if (PendingChildrenComputer.HasUnresolvedChildren(parent))
					{
						if (this.pendingNewComponents == null)
						{
							this.pendingNewComponents = new Dictionary<string, List<ComponentWorkingCopy>>();
						}
						List<ComponentWorkingCopy> componentList;
						if (!this.pendingNewComponents.TryGetValue(stream.DTO.ItemId, out componentList))
						{
							componentList = new List<ComponentWorkingCopy>(1);
							this.pendingNewComponents.Add(stream.DTO.ItemId, componentList);
						}
						componentList.Add(newComponent);
					}
					else
					{
						NewRepoWSTreeItem item = new NewRepoWSTreeItem(newComponent.DisplayName, NewRepoWSTreeItemType.COMPONENT, parent, newComponent);
						TreeItem.InsertByName(parent, item);
					}
				}
			}
		}

		private void ChooseWorkspaceFlow(object sender, RoutedEventArgs e)
		{
			// Work around when event is fired before IsLoaded is true
			if (this.IsLoaded)
			{
				this.Button_ConnectToPA.IsEnabled = RadioButton_FlowToStream.IsChecked == true;

				// Backing up work needs no tree selection, so the action button is enabled
				// outright; otherwise enablement follows the selected item.
				if ((bool)RadioButton_BackupWork.IsChecked)
				{
					this.ActionButton.IsEnabled = true;
				}
				else
				{
					NewRepoWSTreeItem_Selected(this.TreeView_ProjectArea.SelectedItem as NewRepoWSTreeItem);
				}
			}
		}

		private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
		{
			// The work total of 100 is split as 10 now, 80 for the sub-monitor fetching children
			// and 10 in the finally block.
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPUTE_CHILDREN, 100);
			try
			{
				monitor.Worked(10);
				if (parent is NewRepoWSTreeItem)
				{
					NewRepoWSTreeItem newRepoItem = (NewRepoWSTreeItem)parent;
					ObjectDataProvider streamProvider = this.TryFindResource(STREAM_DATA_PROVIDER) as ObjectDataProvider;
					NewWorkspaceStreamDataProvider streamData = streamProvider.ObjectInstance as NewWorkspaceStreamDataProvider;
					switch (newRepoItem.Type)
					{
						case NewRepoWSTreeItemType.PROJECTAREA:
							{
								if (streamData != null)
								{
									List<TreeItem> childItemStreams = streamData.PopulateChildrenStreams(newRepoItem, true /*show all*/, new SubProgressMonitor(monitor, 80));
									// An empty result gets a single NO_STREAMS placeholder, so the
									// expanded project area shows a node instead of nothing.
									if(childItemStreams.Count == 0)
									{
										childItemStreams.Add(new NewRepoWSTreeItem(NewWorkspaceStreamDataProvider.NO_STREAMS, NewRepoWSTreeItemType.STREAM, newRepoItem));
									}
									return childItemStreams;
								}
							}
							break;

						case NewRepoWSTreeItemType.STREAM:
							{
								if (streamData != null)
								{
									StreamWorkingCopy streamWC = newRepoItem.Handle as StreamWorkingCopy;
									List<ComponentWorkingCopy> pendingComponents = null;
									if (this.pendingNewComponents != null)
									{
										// pendingComponents stays null when nothing was queued for
										// this stream.
										this.pendingNewComponents.TryGetValue(streamWC.DTO.ItemId, out pendingComponents);
									}
									return streamData.PopulateChildrenComponents(newRepoItem, pendingComponents, new SubProgressMonitor(monitor, 80));
								}
							}
							break;
					}
				}
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
			// Reached for non-NewRepoWSTreeItem parents, other item types, or when no stream data
			// provider is found.
			return new List<TreeItem>();
		}

		private void NewRepoWSTreeItem_Selected(NewRepoWSTreeItem item)
		{
			// New components can only be added under a real stream, and the page can only go on
			// once a component is selected.
			this.newComponentButton.IsEnabled = item != null && item.Type == NewRepoWSTreeItemType.STREAM && item.Handle is StreamWorkingCopy;
			this.ActionButton.IsEnabled = item != null && item.Type == NewRepoWSTreeItemType.COMPONENT;	
		}

		private void FinalizePageOutput()
		{
			// A null Workspace and Component in the output mean backing up work without a target
			// component.
			if (RadioButton_BackupWork != null && RadioButton_BackupWork.IsChecked == true)
			{
				this.wizardOutput.Workspace = null;
				this.wizardOutput.Component = null;
			}
			else
			{
				// Relies on the action button being enabled only while a component item is
				// selected.
				NewRepoWSTreeItem selectedItem = this.TreeView_ProjectArea.SelectedItem as NewRepoWSTreeItem;
				ComponentWorkingCopy selectedComponent = selectedItem.Handle as ComponentWorkingCopy;

				com.ibm.team.scm.Component component = new com.ibm.team.scm.Component();
				component.ItemId = selectedComponent.ItemId;
				component.Name = selectedComponent.Name;
				this.wizardOutput.Component = component;
				// The seed workspace is the component's parent stream DTO, which
				// newComponentButton_Click also sets for new components.
				this.wizardOutput.SeedWorkspace = selectedComponent.Parent;
			}
		}

		private void backButton_Click(object sender, RoutedEventArgs e)
		{
			//Go to previous page
			this.NavigationService.GoBack();		
		}

		private void nextButton_Click(object sender, RoutedEventArgs e)
		{
			this.FinalizePageOutput();
			OverridePageFunction nextPage;
			//If we're sharing multiple projects then go to the select projects page.
			if (this.wizardInput.ShareRoots.Count > 1)
			{
				nextPage = new SelectProjectsPage(this.wizardInput, this.wizardOutput);
			}
			else //Else skip the select projects page and go straight to the review page
			{
				nextPage = new ReviewIgnoresPage(this.wizardInput, this.wizardOutput);
			}

			// Any page's result is passed back through wizardPage_Return to this page's caller.
			nextPage.OverrideReturn += new System.Windows.Navigation.ReturnEventHandler<WizardReturnEventArgs>(this.wizardPage_Return);
			this.NavigationService.Navigate(nextPage);
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			WizardReturnEventArgs returnValue = new WizardReturnEventArgs(WizardResult.Canceled, null);
			OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(returnValue));
		}

		public void wizardPage_Return(object sender, System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs> e)
		{
			OverrideOnReturn(e);
		}

		private void finishButton_Click(object sender, RoutedEventArgs e)
		{
			this.FinalizePageOutput();
			//Make sure share root is still available on page results
			this.wizardOutput.ShareRoots = this.wizardInput.ShareRoots;
			//Enact the finish
			WizardReturnEventArgs returnValue = new WizardReturnEventArgs(WizardResult.Finished, this.wizardOutput);
			OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(returnValue));
		}

		private void OnConnectToProjectAreas(object sender, RoutedEventArgs e)
		{
			// After the connect wizard, GetItems is called on the STREAM_DATA provider so the tree
			// can show the project areas just connected.
			ProcessWizardLauncher.ConnectToProjectAreas(this, this.wizardOutput.Repository);
			NewWorkspaceStreamDataProvider streamData = Resources[STREAM_DATA] as NewWorkspaceStreamDataProvider;
			streamData.GetItems();
		}

		/// <summary>
		/// The same rule as in the constructor: a single file share finishes here, so Finish is the
		/// button enablement acts on.
		/// </summary>
		private Button ActionButton
		{
			get
			{
				if (this.wizardInput.ShareType == ShareTypes.FILE  && this.wizardInput.ShareRoots.Count == 1)
				{
					return this.finishButton;
				}
				else
				{
					return this.nextButton;
				}
			}
		}
	}
}
