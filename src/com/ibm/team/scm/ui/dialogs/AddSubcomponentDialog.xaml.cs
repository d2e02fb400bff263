/*
 * Lets the user pick one or more components to add as subcomponents of a given component, and
 * checks each selection against cycles and existing subcomponents. The constructor stores the
 * ancestor and current subcomponent id lists and disables the action button. Initialize must then
 * be called to build the sorted list items. Each selection change validates the items. If any
 * selected component is an ancestor, an error is shown and the button is disabled. If any is
 * already a subcomponent, a warning is shown and the button stays enabled. PerformAction copies
 * the chosen components into SelectedComponents, and CancelAction sets it to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;

using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.usercontrols;
using Microsoft.Win32;

namespace com.ibm.team.scm.ui.dialogs
{
	/// <summary>
	/// Interaction logic for AddSubcomponentDialog.xaml
	/// </summary>
	public partial class AddSubcomponentDialog : RTCDialog
	{
		/// <summary>
		/// Built by CreateDisplayItems and used as the list's data context.
		/// </summary>
		private readonly List<ScmTreeItem> componentDisplayItemList = new List<ScmTreeItem>();
		private readonly List<ComponentWorkingCopy> allComponents;
		private readonly MessageAssist messageAssist = new MessageAssist();
		/// <summary>
		/// Item ids of components above the target. Selecting any of them is reported as creating a
		/// cycle.
		/// </summary>
		private readonly List<string> ancestorComponents;
		private readonly List<string> subcomponents;

		public List<ComponentWorkingCopy> SelectedComponents { get; private set; }

		public AddSubcomponentDialog(ComponentWorkingCopy component, List<ComponentWorkingCopy> allComponents, List<string> ancestorComponents, List<string> subcomponents)
		{
			this.ancestorComponents = ancestorComponents;
			this.subcomponents = subcomponents;
			InitializeComponent();
			ButtonPanel.SetActionHandler(this);
			WPFUtil.ParentToWin32Window(this);
			this.allComponents = allComponents;
			this.tblock_detail.Text = String.Format(SCMUILibraryResources.AddSubcomponent_SelectComponentsMessage, component.Name);
			messageGrid.DataContext = messageAssist;
			// No valid selection exists yet, so the action button starts disabled.
			EnableButtons(false);
		}

		/// <summary>
		/// Call this once before showing the dialog. Items are appended without clearing the list,
		/// so a second call would duplicate them.
		/// </summary>
		public void Initialize()
		{
			CreateDisplayItems();
			this.componentList.DataContext = this.componentDisplayItemList;
		}

		private void OnSelectionChange(object sender, SelectionChangedEventArgs e)
		{
			IList selectedItems = this.componentList.SelectedItems;
			// An empty or invalid selection returns early, so the previous message and button
			// state stay as they were and the event is not marked handled.
			if (!ValidateSelection(selectedItems))
			{
				return;
			}

			string message;
			// The cycle check runs first, so the error wins over the warning when both apply.
			if (WillOperationCreateCycle(selectedItems, out message))
			{
				DisplayMessageToAssist(MessageAssist.ErrorIcon, message);
				EnableButtons(false);
			}
			else if (SelectionAlreadyASubcomponent(selectedItems, out message))
			{
				DisplayMessageToAssist(MessageAssist.WarningIcon, message);
				EnableButtons(true);
			}
			else
			{
				DisplayMessageToAssist(null, null);
				EnableButtons(true);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Returns true only when the selection is non-empty and every item is an ScmTreeItem whose
		/// Handle is a ComponentWorkingCopy. The two checks that follow cast without testing and
		/// rely on this.
		/// </summary>
		private bool ValidateSelection(IList selectedItems)
		{
			if (selectedItems != null && selectedItems.Count > 0)
			{
				foreach (object selected in selectedItems)
				{
					if (!(selected is ScmTreeItem))
					{
						return false;
					}
					if (!((selected as ScmTreeItem).Handle is ComponentWorkingCopy))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts the selected components whose ItemId appears in ancestorComponents. A null or
		/// empty ancestor list gives a count of 0, which means no cycle.
		/// </summary>
		private bool WillOperationCreateCycle(IList selectedComponents, out string message)
		{
			ComponentWorkingCopy lattestComponentFound = null;
			int count = 0;
			message = string.Empty;
			if (ancestorComponents != null && ancestorComponents.Count > 0)
			{
				foreach (ScmTreeItem displayItem in selectedComponents)
				{
					ComponentWorkingCopy component = displayItem.Handle as ComponentWorkingCopy;
					if (ancestorComponents.Contains(component.ItemId))
					{
						lattestComponentFound = component;
						count++;
					}
				}
			}
			// For example, one ancestor selected gives the single message with that component's
			// name. Three ancestors selected gives the multiple message formatted with 3.
			switch(count)
			{
				case 0:
					return false;
				case 1:
					message = lattestComponentFound != null ? string.Format(SCMUILibraryResources.SubcomponentWillCreateCycle_Single, lattestComponentFound.Name):
						SCMUILibraryResources.SubcomponentWillCreateCycle_Unknown;
					return true;
				default:
					message = string.Format(SCMUILibraryResources.SubcomponentWillCreateCycle_Multiple, count);
					return true;
			}
		}

		/// <summary>
		/// Uses the same counting and message scheme as the cycle check, but against the current
		/// subcomponent ids. It yields a warning, not an error.
		/// </summary>
		private bool SelectionAlreadyASubcomponent(IList selectedComponents, out string message)
		{
			ComponentWorkingCopy lattestComponentFound = null;
			int count = 0;
			message = string.Empty;
			if (subcomponents != null && subcomponents.Count > 0)
			{
				foreach (ScmTreeItem displayItem in selectedComponents)
				{
					ComponentWorkingCopy component = displayItem.Handle as ComponentWorkingCopy;
					if (subcomponents.Contains(component.ItemId))
					{
						lattestComponentFound = component;
						count++;
					}
				}
			}
			switch(count)
			{
				case 0:
					return false;
				case 1:
					message = lattestComponentFound != null ? string.Format(SCMUILibraryResources.AlreadySubcomponentMessage_Single, lattestComponentFound.Name):
						SCMUILibraryResources.AlreadySubcomponentMessage_Unknown;
					return true;
				default:
					message = string.Format(SCMUILibraryResources.AlreadySubcomponentMessage_Multiple, count);
					return true;
			}
		}

		/// <summary>
		/// Sorts allComponents in place by Name, so the caller's list is reordered too. Components
		/// that SyncCache reports as loaded for their repository and parent get the component icon.
		/// </summary>
		private void CreateDisplayItems()
		{
			com.ibm.team.filesystem.client.SyncCache cache = com.ibm.team.filesystem.client.SyncCache.Instance;
			allComponents.Sort(delegate(ComponentWorkingCopy comp1, ComponentWorkingCopy comp2)
			{
				return comp1.Name.CompareTo(comp2.Name);
			});
			
			foreach (ComponentWorkingCopy component in allComponents)
			{
				// The label is DisplayName, and the component itself is kept as Handle for later
				// checks and for PerformAction.
				ScmTreeItem displayItem = new ScmTreeItem(component.DisplayName, ScmTreeItemType.COMPONENT, null, component);

				if (cache.IsLoadedComponent(component.Repository.ConnectionInfo.RepositoryURI,
					component.Parent.ItemId, component.ItemId))
				{
					displayItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
				}
				componentDisplayItemList.Add(displayItem);
			}
		}

		private bool Contains(IEnumerable<ComponentWorkingCopy> list, ComponentWorkingCopy toSearch)
		{
			foreach (ComponentWorkingCopy component in list)
			{
				if (component.ItemId.Equals(toSearch.ItemId))
				{
					return true;
				}
			}
			return false;
		}

		private void DisplayMessageToAssist(Uri icon, string message)
		{
			messageAssist.Icon = icon;
			messageAssist.Message = message;
		}

		/// <summary>
		/// SelectedComponents is rebuilt from the selected ScmTreeItems only when something is
		/// selected. Otherwise it keeps its prior value, which is null if nothing was set before.
		/// </summary>
		public override void PerformAction()
		{
			IList selected = this.componentList.SelectedItems;
			if (selected != null && selected.Count > 0)
			{
				this.SelectedComponents = new List<ComponentWorkingCopy> ( selected.Count );
				foreach (object item in selected)
				{
					if (item is ScmTreeItem)
					{
						ScmTreeItem tItem = item as ScmTreeItem;
						SelectedComponents.Add(tItem.Handle as ComponentWorkingCopy);
					}
				}
			}
			base.PerformAction();
		}

		public override void CancelAction()
		{
			// A null result tells the caller the dialog was cancelled.
			this.SelectedComponents = null;
			base.CancelAction();
		}

		private void EnableButtons(bool enable)
		{
			ButtonPanel.EnableActionButton = enable;
		}

		/// <summary>
		/// Holds the icon and message shown in the message grid, raising PropertyChanged on each
		/// set so that bound controls refresh.
		/// </summary>
		private class MessageAssist : INotifyPropertyChanged
		{
			public static Uri ErrorIcon = ImagePool.GetImageUri("error.gif");
			public static Uri WarningIcon = ImagePool.GetImageUri("warning.gif");

			private Uri icon;
			public Uri Icon
			{
				get
				{
					return icon;
				}
				set
				{
					this.icon = value;
					this.OnPropertyChanged("Icon");
				}
			}

			private string message;
			public string Message
			{
				get
				{
					return message;
				}
				set
				{
					this.message = value;
					this.OnPropertyChanged("Message");
				}
			}

			protected event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// The explicit interface event forwards to the protected event, so only this class can
			/// raise it.
			/// </summary>
			event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
			{
				add
				{
					this.PropertyChanged += value;
				}

				remove
				{
					this.PropertyChanged -= value;
				}
			}

			protected void OnPropertyChanged(string propertyName)
			{
				// The check skips raising the event when there are no subscribers.
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
	}
}
