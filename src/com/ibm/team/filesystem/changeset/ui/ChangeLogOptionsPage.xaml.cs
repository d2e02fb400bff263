/*
 * A WPF user control that edits a ChangeLogParms object, which is also its DataContext, holding
 * change log options: flow direction, grouping depth, output location and CSV output. The
 * constructor first sets the controls from the parms and only then attaches the check box
 * handlers, so setting up the controls does not run those handlers. Turning CSV output on or off
 * changes other options: it locks or unlocks the grouping combo, swaps the location's extension
 * between .csv and a remembered one, and turns child work items off. The location combo works with
 * parms.SavedAreaLocations, and newLocation records the entry this page inserted so it can be
 * replaced later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.foundation.core.io;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace com.ibm.team.filesystem.changeset.ui
{
	/// <summary>
	/// Interaction logic for ChangeLogOptionsPage.xaml
	/// </summary>
	public partial class ChangeLogOptionsPage : UserControl
	{
		
		/// <summary>
		/// Assigned in the constructor; replacing it through Parms later does not change the
		/// DataContext.
		/// </summary>
		ChangeLogParms parms;
		/// <summary>
		/// The path that UpdateNewLocation last inserted at the head of SavedAreaLocations, kept so
		/// that a later change can remove it.
		/// </summary>
		private string newLocation;
		/// <summary>
		/// Extension restored when CSV output is switched off.
		/// </summary>
		private string savedExtension;

		const string CHANGE_LOG_EXTENSION = ".changelog";
		const string TEXT_EXTENSION = ".txt";
		const string CSV_EXTENSION = ".csv";


		public ChangeLogOptionsPage()
		{
			Parms = new ChangeLogParms();
			this.DataContext = Parms;
			InitializeComponent();
			UpdateRootDepth(CheckBox_OutputInCSV.IsChecked);
			UpdateSelectedFlow();
			CheckUncheck_ChildWorkItems_CheckBox();
			CheckBox_OutputInCSV.Checked += new RoutedEventHandler(CheckBox_OutputInCSV_Checked);
			CheckBox_OutputInCSV.Unchecked += new RoutedEventHandler(CheckBox_OutputInCSV_Checked);
			CheckBox_ChangeSets.Checked += new RoutedEventHandler(ChildWorkItems_Handler);
			CheckBox_ChangeSets.Unchecked += new RoutedEventHandler(ChildWorkItems_Handler);
			CheckBox_WorkItems.Checked += new RoutedEventHandler(ChildWorkItems_Handler);
			CheckBox_WorkItems.Unchecked += new RoutedEventHandler(ChildWorkItems_Handler);
			UpdateSavedExtension();
		}

		private void UpdateSavedExtension()
		{
			// For example, an AreaLocation of "C:\logs\a.txt" keeps ".txt", while "a.csv" or an
			// empty location falls back to ".changelog".
			if (!string.IsNullOrEmpty(parms.AreaLocation) && !ResilientPath.GetExtension(parms.AreaLocation).Equals(CSV_EXTENSION))
			{
				savedExtension = ResilientPath.GetExtension(parms.AreaLocation);
			}
			else
			{
				savedExtension = CHANGE_LOG_EXTENSION;
			}
		}

		private void UpdateSelectedFlow()
		{
			// Any value not listed selects Outgoing.
			switch (parms.ShowTargets)
			{
				case (ChangeLogParms.FlowDirection.Incoming):
					RadioButton_Incoming.IsChecked = true;
					break;
				case (ChangeLogParms.FlowDirection.Outgoing):
					RadioButton_Outgoing.IsChecked = true;
					break;
				case (ChangeLogParms.FlowDirection.Both):
					RadioButton_Both.IsChecked = true;
					break;
				default:
					RadioButton_Outgoing.IsChecked = true;
					break;
			}
		}

		private void UpdateRootDepth(bool? isChecked)
		{
			// A null (indeterminate) state counts as unchecked.
			if (isChecked.HasValue && isChecked.Value)
			{
				parms.ReRootDepth = Depth.Components;
				// The combo index is cast to Depth by the SelectionChanged handler, so this
				// selection also writes (Depth)3 into ReRootDepth if the index changes.
				ComboBox_GroupWorkItemsUnder.SelectedIndex = 3;
				ComboBox_GroupWorkItemsUnder.IsEnabled = false;
			}
			else
			{
				ComboBox_GroupWorkItemsUnder.SelectedIndex = parms.getSavedReRootDepth();
				ComboBox_GroupWorkItemsUnder.IsEnabled = true;
			}
		}

		internal void UpdateWithNewLocation()
		{
		    string loc = _Area_Location_Combo.SelectedItem as string;
            // If the user picked an entry other than the one this page inserted, the inserted
            // entry is dropped from the saved list before the selection is committed.
            if (loc != newLocation)
            {
                parms.SavedAreaLocations.Remove(newLocation);
            }
            parms.AreaLocation = loc;
        }

		public ChangeLogParms Parms
		{
			get
			{
				return parms;
			}
			set
			{
				parms = value;
			}
		}


		private void ComboBox_GroupWorkItemsUnder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			parms.ReRootDepth = (Depth)ComboBox_GroupWorkItemsUnder.SelectedIndex;
			e.Handled = true;
		}

		private void _Button_Browse_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog SaveFileDialog1 = new SaveFileDialog();
			SaveFileDialog1.CreatePrompt = true;
			SaveFileDialog1.OverwritePrompt = true;
			// The CSV box picks both values; for example, when it is checked the filter is "CSV
			// (*.csv)|*.csv|All files (*.*)|*.*".
			SaveFileDialog1.DefaultExt = CheckBox_OutputInCSV.IsChecked.Value ? CSV_EXTENSION : CHANGE_LOG_EXTENSION;
			SaveFileDialog1.Filter = CheckBox_OutputInCSV.IsChecked.Value
				? "CSV (*" + CSV_EXTENSION + ")|*" + CSV_EXTENSION + "|All files (*.*)|*.*"
				: "Change Log (*" + CHANGE_LOG_EXTENSION + ")|*" + CHANGE_LOG_EXTENSION + "|All files (*.*)|*.*";

			DialogResult res = SaveFileDialog1.ShowDialog();
			// Cancelling leaves the location unchanged.
			if(res == DialogResult.OK)
			{
				UpdateNewLocation(SaveFileDialog1.FileName);
			}
			e.Handled = true;
		}

		internal void UpdateNewLocation(string fileName)
		{
			// A new path replaces the previously inserted entry at the top of the list. For
			// example, if newLocation is "a.changelog" and fileName is "b.changelog", "a" is
			// removed and "b" is inserted at index 0 and selected. A path already in the list is
			// selected as it is.
			if (!parms.SavedAreaLocations.Contains(fileName))
			{
				parms.SavedAreaLocations.Remove(newLocation);
				newLocation = fileName;
				parms.SavedAreaLocations.Insert(0, newLocation);
				_Area_Location_Combo.SelectedItem = newLocation;
			}
			else
			{
				if (fileName != newLocation) parms.SavedAreaLocations.Remove(newLocation);
				_Area_Location_Combo.SelectedItem = fileName;
			}
		}

		private void RadioButton_FlowDirection_Checked(object sender, RoutedEventArgs e)
		{
            // The null checks allow for buttons that are not yet assigned while the XAML is
            // loading. With neither button checked, the value falls to Both.
            if (RadioButton_Incoming != null && RadioButton_Incoming.IsChecked.Value)
            {
                parms.ShowTargets = ChangeLogParms.FlowDirection.Incoming;
            }
            else if (RadioButton_Outgoing != null && RadioButton_Outgoing.IsChecked.Value)
			{
				parms.ShowTargets = ChangeLogParms.FlowDirection.Outgoing;
            }
            else
            {
                parms.ShowTargets = ChangeLogParms.FlowDirection.Both;
            }
			e.Handled = true;
		}

		//After the options are expanded, scroll them into full view
		private void Expander_AdvancedOptions_Expanded(object sender, RoutedEventArgs e)
		{
			ScrollViewer_1.ScrollToBottom();
			e.Handled = true;
		}

		//When checking/unchecking "output in CSV," need to update other options.
		//They shouldn't be applicable for CSV output.
		private void CheckBox_OutputInCSV_Checked(object sender, RoutedEventArgs e)
		{
			//Disable the component level field depth option
			UpdateRootDepth(CheckBox_OutputInCSV.IsChecked);

			// When the box is indeterminate, the location is not rewritten.
			if (CheckBox_OutputInCSV.IsChecked.HasValue)
			{
				UpdateSavedAreaLocations();
			}
			CheckUncheck_ChildWorkItems_CheckBox();
			e.Handled = true;
		}

		private void UpdateSavedAreaLocations()
		{
			string currentLocation = _Area_Location_Combo.SelectedItem as string;
			if (!string.IsNullOrEmpty(currentLocation))
			{
				// For example, with "C:\logs\out.changelog" and CSV turned on, savedExtension
				// becomes ".changelog" and the path becomes "C:\logs\out.csv". Turning CSV off
				// then gives "C:\logs\out.changelog" again.
				string currentLocationWithoutExtension = ResilientPath.Combine(ResilientPath.GetDirectoryName(currentLocation),
																ResilientPath.GetFileNameWithoutExtension(currentLocation));
			    string updatedLocation = null;
                if (CheckBox_OutputInCSV.IsChecked.Value)
                {
                    savedExtension = ResilientPath.GetExtension(currentLocation);
					updatedLocation = currentLocationWithoutExtension + CSV_EXTENSION;
                }
				else
					updatedLocation = currentLocationWithoutExtension + savedExtension;

				// Going through UpdateNewLocation keeps the saved list and the combo selection in
				// step.
				UpdateNewLocation(updatedLocation);
			}
		}

		private void ChildWorkItems_Handler(object sender, RoutedEventArgs e)
		{
			// Shared by the Checked and Unchecked events of both the ChangeSets and the WorkItems
			// check boxes.
			CheckUncheck_ChildWorkItems_CheckBox();
		}

		private void CheckUncheck_ChildWorkItems_CheckBox()
		{
			// CSV output forces child work items off and disables the box.
			if (CheckBox_OutputInCSV.IsChecked.Value)
			{
				CheckBox_ShowChildWorkItems.IsEnabled = false;
				CheckBox_ShowChildWorkItems.IsChecked = false;
				parms.ShowChildWorkItems = false;
			}
			else
			{
				//it can only be enabled if work items and change sets are checked
				CheckBox_ShowChildWorkItems.IsEnabled = (CheckBox_WorkItems.IsChecked.Value && CheckBox_ChangeSets.IsChecked.Value);
				// The parameter follows the check box, and is off while the box is disabled.
				parms.ShowChildWorkItems = CheckBox_ShowChildWorkItems.IsEnabled && CheckBox_ShowChildWorkItems.IsChecked.Value;
			}
		}
	}
}
