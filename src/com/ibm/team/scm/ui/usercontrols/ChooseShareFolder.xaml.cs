/*
 * Lets the user pick a folder to share and then choose, from a combo box, the folder under which
 * its sandbox should live. Typing in the folder box runs ComputeParent, which offers a single
 * candidate. Browsing or leaving the box runs ComputePossibleSandboxes, which rebuilds the list
 * with the folder's ancestors. Both paths turn the action button off for a missing folder or one
 * that is already a sandbox, and turn it on only right after selecting the first combo entry.
 * PerformAction then copies that entry into SelectedSandbox for the caller to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.repository.client;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;

using System.IO;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for ChooseShareFolder.xaml
	/// </summary>
	public partial class ChooseShareFolder : RTCDialog 
	{
		/// <summary>
		/// The action button starts disabled, so PerformAction cannot run before a candidate folder
		/// has been put in the combo box and selected.
		/// </summary>
		public ChooseShareFolder( System.Windows.DependencyObject parent)
		{
			InitializeComponent();
			this.Parent = parent;
            ButtonPanel.SetActionHandler(this);
            ButtonPanel.EnableActionButton = false;
			
		}

        /// <summary>
        /// Setting the text box below also raises its TextChanged handler, so ComputeParent runs
        /// first and ComputePossibleSandboxes then replaces its single entry with the full list. A
        /// cancelled browse leaves the text, the list and the button as they were.
        /// </summary>
        private void OnBrowseLocation(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.SelectedPath = string.Empty;
            System.Windows.Forms.DialogResult shellResult = dlg.ShowDialog();            

            if (shellResult == System.Windows.Forms.DialogResult.OK)
            {
                this._Folder_Location.Text = dlg.SelectedPath;

                if (!string.IsNullOrEmpty(this._Folder_Location.Text))
                {
                    this.ShareFolder = this._Folder_Location.Text;
                    this.ShareFolder = this.ShareFolder.Trim();
                    this.ComputePossibleSandboxes();
                   
                }

            }            
        }

        /// <summary>
        /// Holds the trimmed folder text; both compute methods read it, so it must be set before
        /// either is called.
        /// </summary>
        public string ShareFolder
        {
            get
            {
                return shareFolder;
            }

            set
            {
                shareFolder = value;
                
            }
        }


        public string SelectedSandbox
        {
            get;
            set;
        }

        public System.Windows.DependencyObject Parent
        {
            get;
            set;
        }

        /// <summary>
        /// The selected item is not null here, because each path that enables the action button has
        /// just set SelectedIndex to 0 on a non-empty list.
        /// </summary>
        public override void PerformAction()
        {          
            this.SelectedSandbox = AncestorComboBox.SelectedItem.ToString();
            base.PerformAction();
        }
        

        private string shareFolder;

        /// <summary>
        /// An empty box is ignored, so ShareFolder keeps its last value and the combo and button
        /// stay as they were.
        /// </summary>
        private void _Folder_Location_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this._Folder_Location.Text))
            {
                this.ShareFolder = this._Folder_Location.Text;
                this.ShareFolder = this.ShareFolder.Trim();
                this.ComputeParent();
            }
        }

        /// <summary>
        /// Offers one candidate: the root of a sandbox found above the folder if there is one,
        /// otherwise the folder's immediate parent. Unlike ComputePossibleSandboxes, it clears the
        /// error text on success. Any exception only disables the action button.
        /// </summary>
        private void ComputeParent()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.ShareFolder) && Directory.Exists(this.ShareFolder))
                {

                    // A folder that is itself a sandbox cannot be shared, so the error is shown
                    // and the button is turned off.
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(this.ShareFolder)))
                    {
                        TopStackPanel.OnError(SCMUILibraryResources.EXISTING_SANDBOX_NO_SHARE);
                        this.ButtonPanel.EnableActionButton = false;
                        return;
                    }

                    string parentFolder = string.Empty;

                    string existingRoot = SandboxUtil.FindExistingSandboxInParentHieracrchy(this.ShareFolder);

                    if (!string.IsNullOrEmpty(existingRoot))
                    {
                        parentFolder = existingRoot;
                    }
                    else
                    {
                        parentFolder = ResilientPath.GetDirectoryName(this.ShareFolder);

                    }

                    // If no parent is found, nothing changes here, so the combo and button keep
                    // whatever the previous call left.
                    if (!string.IsNullOrEmpty(parentFolder))
                    {
                        this.AncestorComboBox.Items.Clear();
                        this.AncestorComboBox.Items.Add(parentFolder);
                        this.AncestorComboBox.SelectedIndex = 0;
                        this.TopStackPanel.ClearError();
                        this.ButtonPanel.EnableActionButton = true;
                    }

                }
                else
                {
                    TopStackPanel.OnError(SCMUILibraryResources.CHOOSE_VALID_FOLDER_MESSAGE);
                    this.ButtonPanel.EnableActionButton = false;
                    return;
                }
            }
            catch (Exception ex)
            {

                this.ButtonPanel.EnableActionButton = false;
            }

        }

        /// <summary>
        /// Clears the combo and disables the button before anything else, so any early return or
        /// exception leaves an empty list with the action unavailable. A missing folder gets no
        /// error message here, unlike in ComputeParent.
        /// </summary>
        private void ComputePossibleSandboxes()
        {
            this.AncestorComboBox.Items.Clear();
            this.ButtonPanel.EnableActionButton = false;

            try
            {
                if (!string.IsNullOrEmpty(this.ShareFolder) && Directory.Exists(this.ShareFolder))
                {
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(this.ShareFolder)))
                    {
                        TopStackPanel.OnError(SCMUILibraryResources.EXISTING_SANDBOX_NO_SHARE);
                        this.ButtonPanel.EnableActionButton = false;
                        return;
                    }

                    string existingRoot = SandboxUtil.FindExistingSandboxInParentHieracrchy(this.ShareFolder);

                    // When the folder already sits inside a sandbox, only that sandbox root is
                    // offered.
                    if (existingRoot != null)
                    {
                        this.AncestorComboBox.Items.Add(existingRoot);
                        this.AncestorComboBox.SelectedIndex = 0;
                        this.ButtonPanel.EnableActionButton = true;
                    }
                    else
                    {
                        string parentFolder = string.Empty;
                        parentFolder = ResilientPath.GetDirectoryName(this.ShareFolder);

                        if (!string.IsNullOrEmpty(parentFolder))
                        {
                            this.AncestorComboBox.Items.Add(parentFolder);
                            


                            // Walks upward, adding each ancestor until GetDirectoryName returns
                            // null, and Contains skips paths already listed. For example, if each
                            // call drops one segment, a share folder C:\a\b\c lists C:\a\b, then
                            // C:\a, then C:\.
                            while ((parentFolder = ResilientPath.GetDirectoryName(parentFolder)) != null)
                            {
                                if (!ResilientPath.Contains(AncestorComboBox.Items, parentFolder))
                                {
                                    this.AncestorComboBox.Items.Add(parentFolder);
                                }

                            }
                            this.AncestorComboBox.SelectedIndex = 0;
                            this.ButtonPanel.EnableActionButton = true;
                        }

                    }

                }
                else
                {
                    this.ButtonPanel.EnableActionButton = false;
                }
            }
            catch (Exception ex)
            {
              
                this.ButtonPanel.EnableActionButton = false;
            }
        }


        /// <summary>
        /// Leaving the box after typing builds the full ancestor list, which the TextChanged path
        /// alone does not produce.
        /// </summary>
        private void _Folder_Location_LostFocus(object sender, RoutedEventArgs e)
        {
            ComputePossibleSandboxes();
        }
    }
}
