using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// One candidate root in the share tree. Only IsSelected raises PropertyChanged.
	/// </summary>
	public class ShareRoot : INotifyPropertyChanged
	{		
		/// <summary>
		/// Builds one entry per input root, in input order. A null SelectedShareRoots selects every
		/// root. Missing RootProperties or ProjectNames entries give null, as does a value of the
		/// wrong type, through the as cast.
		/// </summary>
		internal static IList<ShareRoot> CreateShareRoots(ShareWizardInput wizardInput)
		{
			IList<ShareRoot> shareRoots = new List<ShareRoot>();
			foreach (string shareRoot in wizardInput.ShareRoots)
			{
				//If no selected project list then select it all, otherwise only add it to the list if it's in the list of selected items.
				bool isSelected = wizardInput.SelectedShareRoots == null || wizardInput.SelectedShareRoots.Contains(shareRoot);
				ResourcePropertiesDTO rootProperties = wizardInput.RootProperties != null && wizardInput.RootProperties.Contains(shareRoot) ? wizardInput.RootProperties[shareRoot] as ResourcePropertiesDTO : null;
				IList<string> projectNames = wizardInput.ProjectNames != null && wizardInput.ProjectNames.Contains(shareRoot) ? wizardInput.ProjectNames[shareRoot] as IList<string> : null;
				shareRoots.Add(new ShareRoot(shareRoot, isSelected, rootProperties, projectNames));
			}

			return shareRoots;
		}

		private ShareRoot(string shareRoot, bool isSelected, ResourcePropertiesDTO rootProperties, IList<string> projectPaths)
		{
			this.SharePath = shareRoot;
			this.isSelected = isSelected;
			this.rootProperties = rootProperties;
			this.projectNames = projectPaths;
		}
	
		bool isSelected;
		public event PropertyChangedEventHandler PropertyChanged;
		ResourcePropertiesDTO rootProperties;
		IList<string> projectNames;

		public string SharePath { get; private set; }

		public string ShareName
		{
			get
			{
				//Get the project name (which should always be named the same as the top level folder you sync).
				return ResilientPath.GetFileName(this.SharePath);
			}
		}

		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				// Notifies even when the value is unchanged, so Select All on selected roots still
				// refreshes the checkboxes.
				this.isSelected = value;
				//Let anyone who cares know that this value has changed
				if(this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
				}
			}
		}

		//This is called from an xaml binding so it needs to be public
		public string ShareInfo
		{
			get
			{
				//If we don't have any rootProperties then this is null.
				if(this.rootProperties == null || !this.rootProperties.Shared)
				{
					return null;
				}
				else
				{
					return string.Format(SCMUILibraryResources.SHARE_INFORMATION, this.rootProperties.Share.ContextName, this.rootProperties.Share.ComponentName);
				}
			}
		}

		//This is called from an xaml binding so it needs to be public
		public IList<string> ProjectNames
		{
			// Returns a new list on each read, with extensions stripped. With no project names it
			// is empty, so the tree node has no children.
			get
			{
				IList<string> projectPaths = new List<string>();
				if (this.projectNames != null)
				{
					foreach (string projectPath in this.projectNames)
					{
						projectPaths.Add(ResilientPath.GetFileNameWithoutExtension(projectPath));
					}
				}
				return projectPaths;
			}
		}
	}
}
