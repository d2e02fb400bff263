/*
 * Lists the share roots from the wizard input as checkable items, bound through the DataContext,
 * and writes the checked paths into the wizard output that the pages share. The constructor builds
 * the ShareRoot list, sets the texts for the share type and, for file shares, makes Finish the
 * action button instead of Next. UpdateEnablements keeps that action button enabled only while a
 * root is selected. Next and Finish both call FinalizePageOutput first, so the output holds the
 * current selection before the page navigates on or returns, and a result coming back from the
 * next page is passed on unchanged to this page's caller.
 */
using com.ibm.team.foundation.ui.wizards;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
	public partial class SelectProjectsPage : OverridePageFunction
	{
		ShareWizardInput wizardInput;
		/// <summary>
		/// The initializer is discarded, because the constructor always replaces this with the
		/// caller's shared output object.
		/// </summary>
		ShareWizardOutput wizardOutput = new ShareWizardOutput();
	
		IList<ShareRoot> shareRoots;

		public SelectProjectsPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
		{
			InitializeComponent();
			this.wizardInput = wizardInput;
			// The same list instance is bound, iterated by the button handlers and read by
			// FinalizePageOutput, so selection changes made through the UI are visible to all of
			// them.
			this.shareRoots = ShareRoot.CreateShareRoots(wizardInput);
			this.DataContext = new Bindable<IList<ShareRoot>>(this.shareRoots);
			this.wizardOutput = wizardOutput;

			switch (wizardInput.ShareType)
			{
				case ShareTypes.FOLDER:
					this.TopPanel_Title_Label.Content = SCMUILibraryResources.FOLDERS_TITLE;
					this.TopPanel_Summary_TextBlock.Text = SCMUILibraryResources.FOLDER_TO_SHARE_IN_JAZZ_SUMMARY;
					this.WindowTitle = SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
					break;
				case ShareTypes.FILE:
					this.TopPanel_Title_Label.Content = SCMUILibraryResources.FILES_TITLE;
					this.TopPanel_Summary_TextBlock.Text = SCMUILibraryResources.FILES_TO_SHARE_IN_JAZZ_SUMMARY;
					this.WindowTitle = SCMUILibraryResources.SHARE_FILE_IN_JAZZ_TITLE;
					this.Available_Label.Content = SCMUILibraryResources.AVAILABLE_UNSHARED_FILES;
					break;
			}

			// For file shares Next stays disabled and Finish becomes the action button that
			// ActionButton returns.
			if (wizardInput.ShareType == ShareTypes.FILE)
			{
				this.nextButton.IsEnabled = false;
				this.finishButton.IsEnabled = true;
			}

			// Runs after the button setup, so a file share with no preselected roots has its
			// just-enabled Finish button disabled again.
			this.UpdateEnablements();
		}

		private void checkBox_Checked(object sender, RoutedEventArgs e)
		{
			this.UpdateEnablements();
		}

		private void selectButton_Click(object sender, RoutedEventArgs e)
		{
			foreach (ShareRoot shareRoot in this.shareRoots)
			{
				// The IsSelected setter raises PropertyChanged, so bound check boxes show the new
				// state.
				shareRoot.IsSelected = true;
			}
		}

		private void deselectButton_Click(object sender, RoutedEventArgs e)
		{
			foreach (ShareRoot shareRoot in this.shareRoots)
			{
				shareRoot.IsSelected = false;
			}
		}
		
		/// <summary>
		/// Stops at the first selected root; for selections [false, true, false] the button is
		/// enabled after the second item is checked.
		/// </summary>
		private void UpdateEnablements()
		{
			foreach (ShareRoot shareRoot in this.shareRoots)
			{
				if (shareRoot.IsSelected)
				{
					this.ActionButton.IsEnabled = true;
					return;
				}
			}

			this.ActionButton.IsEnabled = false;
			return;
		}

		private void FinalizePageOutput()
		{
			// A fresh list on every call keeps repeated Next clicks after going back from piling
			// up duplicate paths.
			this.wizardOutput.ShareRoots = new List<string>();
			foreach (ShareRoot shareRoot in this.shareRoots)
			{
				if(shareRoot.IsSelected)
				{
				    this.wizardOutput.ShareRoots.Add(shareRoot.SharePath);
				}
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
			ReviewIgnoresPage reviewIgnoresPage = new ReviewIgnoresPage(this.wizardInput, this.wizardOutput);
			// Subscribing here lets the result of later pages reach this page's caller through
			// wizardPage_Return.
			reviewIgnoresPage.OverrideReturn += new System.Windows.Navigation.ReturnEventHandler<WizardReturnEventArgs>(this.wizardPage_Return);
			this.NavigationService.Navigate(reviewIgnoresPage);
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
			WizardReturnEventArgs returnValue = new WizardReturnEventArgs(WizardResult.Finished, this.wizardOutput);
			OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(returnValue));
		}

		/// <summary>
		/// Gives the file share Finish and every other share type Next, matching the constructor's
		/// setup.
		/// </summary>
		private Button ActionButton
		{
			get
			{
				if (this.wizardInput.ShareType == ShareTypes.FILE)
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
