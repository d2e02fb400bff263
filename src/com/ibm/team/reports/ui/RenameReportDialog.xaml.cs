/*
 * Code-behind for a dialog that asks for a new report name. Its texts come from
 * ReportsUIResources, and OK is enabled only while the text box holds non-blank text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.reports.resources;

namespace com.ibm.team.reports.ui {
	/// <summary>
	/// Dialog for entering a new report name.
	/// </summary>
	public partial class RenameReportDialog {
		public RenameReportDialog(DependencyObject parent) {
			InitializeComponent();
			WPFUtil.ParentToWin32Window(parent, this);
			// OK starts disabled because the box starts empty; NameText_TextChanged toggles it
			// afterwards.
			okButton.IsEnabled = false;
			Title = ReportsUIResources.RenameReportDlgTitle;
		    nameLabel.Content = ReportsUIResources.RenameReportLabel;
		    okButton.Content = ReportsUIResources.OkButton;
		    cancelButton.Content = ReportsUIResources.CalcelButton;
		}
		
		void OnOk(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
		
		/// <summary>
		/// Returns the name with surrounding whitespace trimmed, or null if the text is null.
		/// </summary>
		public String GetName() {
			if (nameText.Text == null)
				return null;
			return nameText.Text.Trim();
		}

		void NameText_TextChanged(object sender,TextChangedEventArgs e ) {
			if (nameText.Text != null && !String.IsNullOrEmpty(nameText.Text.Trim()))
				okButton.IsEnabled = true;
			else
				okButton.IsEnabled = false;
		}
	}
}
