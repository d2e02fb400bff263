/*
 * Edits the external compare, merge and auto-merge tool settings held in the DataContext, which is
 * expected to implement IExternalCompareOptions. Choosing a tool in ToolsBox or pressing Restore
 * Defaults fills the path and argument fields through PopulateFields. InitializeOptions pulls
 * model values into the bindings and sets the compare-properties radio buttons. UpdateSource
 * validates the three executable paths in turn, pushes the remaining fields to the model and maps
 * the radio choice back to a string. The ExecutableValidationRule subclasses accept an empty path
 * or one naming an existing file, each with its own error text.
 */
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace com.ibm.team.scm.ui.usercontrols
{
	public partial class ExternalCompareOptionsControl : UserControl
	{
		/// <summary>
		/// Strings stored in CompareProperties; InitializeOptions and UpdateSource map them to and
		/// from the three radio buttons.
		/// </summary>
		private const string COMPARE_PROPERTIES_ALWAYS = "always"; //$NON-NLS-1$
		private const string COMPARE_PROPERTIES_NEVER = "never"; //$NON-NLS-1$
		private const string COMPARE_PROPERTIES_PROMPT = "prompt"; //$NON-NLS-1$

		public ExternalCompareOptionsControl()
		{
			InitializeComponent();
		}

		private IExternalCompareTool SelectedTool
		{
			get
			{
				return ToolsBox.SelectedItem as IExternalCompareTool;
			}
		}

		/// <summary>
		/// UpdateTarget re-reads the model, so the radio buttons and filter box enablement follow
		/// model values changed outside this control.
		/// </summary>
		public void RefreshExternalAutoEnablement()
		{
			ExternalAutoNeverRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalAutoAlwaysRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalAutoUseForFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalAutoUseForAllButFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalAutoFilterTextBox.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
		}

		public void RefreshExternalEditorEnablement()
		{
			ExternalEditorNeverRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalEditorAlwaysRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalEditorUseForFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalEditorUseForAllButFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
			ExternalEditorFilterTextBox.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
		}

		public void InitializeOptions()
		{
			RefreshExternalAutoEnablement();
			RefreshExternalEditorEnablement();
			ToolsBox.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
			ToolsBox.GetBindingExpression(Selector.SelectedItemProperty).UpdateTarget();
			// "always" checks UseInternalRadioButton and "never" checks UseExternalRadioButton;
			// null (no IExternalCompareOptions DataContext), "prompt" or any other string checks
			// PromptRadioButton.
			switch (GetCompareProperty())
			{
				case COMPARE_PROPERTIES_ALWAYS:
					UseInternalRadioButton.IsChecked = true;
					break;
				case COMPARE_PROPERTIES_NEVER:
					UseExternalRadioButton.IsChecked = true;
					break;
				default:
					PromptRadioButton.IsChecked = true;
					break;
			}
		}

		/// <summary>
		/// Validates the compare, merge and auto paths in that order and returns false at the first
		/// failure. The compare path is pushed to the model before merge is checked, so a false
		/// result can come after some values have already been written.
		/// </summary>
		public bool UpdateSource()
		{
			
			CompareTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			bool valid = Validation.GetErrors(CompareTextBox).Count == 0;
			if (!valid)
				return false;

			// An unchecked merge box clears both merge fields before validation; the empty path
			// then passes ExecutableValidationRule and is written to the model.
			if (MergeCheckBox.IsChecked == false)
				ClearMergeText();
			MergeTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			valid = Validation.GetErrors(MergeTextBox).Count == 0;
			if (!valid)
				return false;

			// Same clearing step as for merge, applied to the auto-merge fields.
			if (AutoCheckBox.IsChecked == false)
				ClearAutoText();
			AutoTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			valid = Validation.GetErrors(AutoTextBox).Count == 0;
			if (!valid)
				return false;
			
			ExternalAutoFilterTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			ExternalEditorFilterTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			
		
			// The tool choice is written by reflection to the DataContext property named by
			// SelectedValuePath (Name), because SelectedItem binds one-way.
			Type type = this.DataContext.GetType();
			// Writes ToolsBox.SelectedValue to whatever DataContext property SelectedValuePath
			// names.
			var prop = type.GetProperty(this.ToolsBox.SelectedValuePath);
			prop.SetValue(this.DataContext, this.ToolsBox.SelectedValue, null);
			
			CompareLocalArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			CompareRemoteArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			MergeCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
			MergeArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			AutoCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
			AutoArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			// When the DataContext is not IExternalCompareOptions, this step is skipped and the
			// method still returns true.
			if (this.DataContext is IExternalCompareOptions)
			{
				IExternalCompareOptions model = this.DataContext as IExternalCompareOptions;
				if (UseInternalRadioButton.IsChecked == true)
				{
					model.CompareProperties = COMPARE_PROPERTIES_ALWAYS;
				}
				else if (UseExternalRadioButton.IsChecked == true)
				{
					model.CompareProperties = COMPARE_PROPERTIES_NEVER;
				}
				else
				{
					model.CompareProperties = COMPARE_PROPERTIES_PROMPT;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns null when the DataContext is not IExternalCompareOptions, which sends
		/// InitializeOptions to its default branch.
		/// </summary>
		private string GetCompareProperty()
		{
			if (this.DataContext is IExternalCompareOptions)
			{
				IExternalCompareOptions model = this.DataContext as IExternalCompareOptions;
				return model.CompareProperties;
			}
			return null;
		}

		/// <summary>
		/// Browse for a tool's executable.
		/// </summary>
		private void BrowseExecutable(TextBox textBox)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			// A non-empty box supplies its current text, a file path, as the starting location; an
			// empty box starts in Program Files.
			dialog.InitialDirectory = String.IsNullOrEmpty(textBox.Text) ?
									   Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) :
									   textBox.Text;
			dialog.Filter = SCMUILibraryResources.ALL_FILES_FILTER;
			// Restores the process's current directory once the dialog closes.
			dialog.RestoreDirectory = true;
			// Any result other than Cancel is accepted and overwrites the box with the chosen file
			// name.
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
			{
				textBox.Text = dialog.FileName;
			}
		}

		/// <summary>
		/// Populate all the controls from the tool.
		/// </summary>
		private void PopulateFields(IExternalCompareTool tool)
		{
			// A null tool, such as an empty selection, leaves every field unchanged.
			if (tool != null)
			{
				CompareTextBox.Text = tool.TwoWayExecutable;
				// ClearInvalid drops errors left over from the previous tool so the new path is
				// not shown as invalid before it is validated again.
				System.Windows.Controls.Validation.ClearInvalid(CompareTextBox.GetBindingExpression(TextBox.TextProperty));
				CompareLocalArgumentsTextBox.Text = tool.TwoWayLocalArguments;
				CompareRemoteArgumentsTextBox.Text = tool.TwoWayRemoteArguments;
				// A tool without three-way support gets empty merge fields, which validation
				// accepts.
				if (tool.SupportsThreeWayCompare)
				{
					MergeTextBox.Text = tool.ThreeWayExecutable;
					MergeArgumentsTextBox.Text = tool.ThreeWayArguments;
				}
				else
				{
					ClearMergeText();
				}
				if (tool.SupportsAuto)
				{
					AutoTextBox.Text = tool.AutoExecutable;
					AutoArgumentsTextBox.Text = tool.AutoArguments;
				}
				else
				{
					ClearAutoText();
				}
				System.Windows.Controls.Validation.ClearInvalid(MergeTextBox.GetBindingExpression(TextBox.TextProperty));
				// The check boxes and enablement are set here for every tool, so merge and auto
				// fields are disabled whenever the tool lacks that support.
				MergeCheckBox.IsChecked = tool.SupportsThreeWayCompare;
				EnableMergeText(tool.SupportsThreeWayCompare);
				System.Windows.Controls.Validation.ClearInvalid(AutoTextBox.GetBindingExpression(TextBox.TextProperty));
				AutoCheckBox.IsChecked = tool.SupportsAuto;
				EnableAutoText(tool.SupportsAuto);
			}
		}

		private void EnableMergeText(bool supportsMerge)
		{
			MergeTextBox.IsEnabled = supportsMerge;
			MergeArgumentsTextBox.IsEnabled = supportsMerge;
			MergeBrowseButton.IsEnabled = supportsMerge;
		}
		/// <summary>
		/// The parameter controls the auto-merge fields despite its name.
		/// </summary>
		private void EnableAutoText(bool supportsMerge)
		{
			AutoTextBox.IsEnabled = supportsMerge;
			AutoArgumentsTextBox.IsEnabled = supportsMerge;
			AutoBrowseButton.IsEnabled = supportsMerge;
		}

		/// <summary>
		/// Clears the 3-Way Merge fields.
		/// </summary>
		private void ClearMergeText()
		{
			MergeTextBox.Clear();
			MergeArgumentsTextBox.Clear();
		}

		/// <summary>
		/// Clears the Auto Merge fields.
		/// </summary>
		private void ClearAutoText()
		{
			AutoTextBox.Clear();
			AutoArgumentsTextBox.Clear();
		}

		/// <summary>
		/// Handle the Browse button's click event for the 2-Way Compare fields.
		/// </summary>
		private void Browse_Click_1(object sender, RoutedEventArgs e)
		{
			BrowseExecutable(CompareTextBox);
		}

		/// <summary>
		/// Handle the Browse button's click event for the 3-Way Merge fields.
		/// </summary>
		private void Browse_Click_2(object sender, RoutedEventArgs e)
		{
			BrowseExecutable(MergeTextBox);
		}

		/// <summary>
		/// Handle the Browse button's click event for the Auto Merge fields.
		/// </summary>
		private void Browse_Click_3(object sender, RoutedEventArgs e)
		{
			BrowseExecutable(AutoTextBox);
		}

		/// <summary>
		/// Handle the selection-changed event of the Tools ComboBox.
		/// </summary>
		private void ToolsBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PopulateFields(SelectedTool);
		}

		/// <summary>
		/// Restore the selected tool's settings to their default state.
		/// </summary>
		private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
		{
			// ExternalCompareTools.GetDefaultTool receives the current selection; its result is
			// loaded into the fields, and the radio groups go back to prompt and never.
			IExternalCompareTool defaultTool = ExternalCompareTools.GetDefaultTool(SelectedTool);
			PopulateFields(defaultTool);			
			PromptRadioButton.IsChecked = true;
			UseInternalRadioButton.IsChecked = false;
			UseExternalRadioButton.IsChecked = false;
			ExternalEditorNeverRadioButton.IsChecked = true;
			ExternalAutoNeverRadioButton.IsChecked = true;
		}

		/// <summary>
		/// The enablement of the merge fields follows the check box's current state.
		/// </summary>
		private void MergeCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			EnableMergeText(MergeCheckBox.IsChecked == true);
		}

		private void AutoCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			EnableAutoText(AutoCheckBox.IsChecked == true);
		}
	}

	/// <summary>
	/// Base rule for executable path boxes; subclasses supply only the message text.
	/// </summary>
	public abstract class ExecutableValidationRule : ValidationRule
	{
		public abstract string ErrorText { get; }

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			string executableString = value != null ? value.ToString() : null;
			// Null or empty is valid, so a field may be left blank; any other text is valid only
			// if System.IO.File.Exists finds a file there. For example, a path to a deleted file
			// fails with ErrorText.
			if (String.IsNullOrEmpty(executableString) || System.IO.File.Exists(executableString))
				return new ValidationResult(true, null);

			return new ValidationResult(false, ErrorText);
		}
	}

	/// <summary>
	/// Validation rule for the compare executable path.
	/// </summary>
	public class CompareValidationRule : ExecutableValidationRule
	{
		public override string ErrorText { get { return SCMUILibraryResources.COMPARE_ERROR_TEXT; } }
	}

	/// <summary>
	/// Validation rule for the merge executable path.
	/// </summary>
	public class MergeValidationRule : ExecutableValidationRule
	{
		public override string ErrorText { get { return SCMUILibraryResources.MERGE_ERROR_TEXT; } }
	}

	/// <summary>
	/// Validation rule for the auto executable path.
	/// </summary>
	public class AutoValidationRule : ExecutableValidationRule
	{
		public override string ErrorText { get { return SCMUILibraryResources.AUTO_ERROR_TEXT; } }
	}
}
