/*
 * Wraps an access group picker in a modal dialog and exposes the group the user chose. The
 * constructor gives the picker its data context and subscribes to its events, so
 * SelectedAccessGroup follows the picker: it is set and OK is enabled on selection, and cleared
 * with OK disabled on unselection. A double click in the picker closes the dialog with a true
 * result, while OnCancel stops the picker's search before closing with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs
{
	/// <summary>
	/// Interaction logic for AccessGroupSelectionDialog.xaml
	/// </summary>
	public partial class AccessGroupSelectionDialog : RTCDialog
	{
		public BasicAccessGroupDetails SelectedAccessGroup { get; private set; }

		public AccessGroupSelectionDialog(DependencyObject parent, AccessGroupPickerDataContext context)
		{
			InitializeComponent();
			// Setup the owning window
			WPFUtil.ParentToWin32Window(parent, this);
			// Init the picker
			Picker.InitPicker(context);
			// Setup callbacks
			Picker.AccessGroupDoubleClicked += OnFinish;
			Picker.AccessGroupSelected += PerformAccessGroupSelected;
			Picker.AccessGroupUnselected += PerformAccessGroupUnselected;
			// Set the buttons correctly
			Button_OK.IsEnabled = false;
			Button_Cancel.IsEnabled = true;
		}

		public BasicAccessGroupDetails GetSelectedAccessGroup()
		{
			return SelectedAccessGroup;
		}

		private void PerformAccessGroupSelected(object sender, EventArgs e)
		{
			SelectedAccessGroup = Picker.GetSelectedAccessGroup();
			Button_OK.IsEnabled = true;
		}

		private void PerformAccessGroupUnselected(object sender, EventArgs e)
		{
			// Clearing the group here means a group the user deselected is never returned.
			SelectedAccessGroup = null;
			Button_OK.IsEnabled = false;
		}

		private void OnFinish(object obj, EventArgs args)
		{
			DialogResult = true;
		}

		private void OnCancel(object obj, EventArgs args)
		{
			// The search is stopped before the result is set, because setting DialogResult closes
			// the dialog.
			Picker.CancelSearch();
			DialogResult = false;
		}
	}
}
