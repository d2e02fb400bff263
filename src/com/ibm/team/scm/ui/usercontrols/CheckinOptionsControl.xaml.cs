/*
 * Shows the check-in options held by an ICheckinOptions object and writes edits back to it. The
 * caller assigns CheckinOptionsPage, calls InitializeOptions to fill the controls, and later calls
 * UpdateSource, which commits nothing unless the threshold text passes PosIntValidationRule.
 */
using com.ibm.team.scm.ui.validations;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace com.ibm.team.scm.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for CheckinOptionsControl.xaml
	/// </summary>
	public partial class CheckinOptionsControl : UserControl
	{
		/// <summary>
		/// Threshold stored when the parsed text is not above zero.
		/// </summary>
		private const int DEFAULT_NON_ATOMIC_COMMIT_THRESHOLD = 200;

		public CheckinOptionsControl()
		{
			InitializeComponent();
			// The binding's source is the same TextBox's Text, so pushing it changes no data; it
			// exists so PosIntValidationRule runs and records errors that UpdateSource can check.
			Binding nonAtomicCommitThresholdBinding = new Binding { Source = TextBox_NonAtomicCommitThreshold, Path = new PropertyPath("Text") };
			nonAtomicCommitThresholdBinding.ValidationRules.Add(new PosIntValidationRule());
			TextBox_NonAtomicCommitThreshold.SetBinding(TextBox.TextProperty, nonAtomicCommitThresholdBinding);
		}
		
		public ICheckinOptions CheckinOptionsPage { get; set; }

		/// <summary>
		/// CheckinOptionsPage must be assigned first, or the first read throws
		/// NullReferenceException.
		/// </summary>
		public void InitializeOptions()
		{
			AutoCheckin.IsChecked = CheckinOptionsPage.AutoCheckin;
			CheckBox_NonAtomicCommit.IsChecked = CheckinOptionsPage.NonAtomicCommit;
			TextBox_NonAtomicCommitThreshold.Text = CheckinOptionsPage.NonAtomicCommitThreshold.ToString();
		}

		public bool UpdateSource()
		{			
			TextBox_NonAtomicCommitThreshold.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			// Any validation error stops the method before a single property is written, so the
			// model keeps all its old values.
			bool valid = Validation.GetErrors(TextBox_NonAtomicCommitThreshold).Count == 0;
			if (!valid)
				return false;

			CheckinOptionsPage.AutoCheckin = AutoCheckin.IsChecked == true;
			CheckinOptionsPage.NonAtomicCommit = CheckBox_NonAtomicCommit.IsChecked == true;
			CheckinOptionsPage.NonAtomicCommitThreshold = ReadNonAtomicCommitThresholdValue();

			return true;
		}

		private int ReadNonAtomicCommitThresholdValue()
		{
			int nonAtomicCommitThreshold;
			PosIntValidationRule.ReadIntegerValue(TextBox_NonAtomicCommitThreshold.Text, out nonAtomicCommitThreshold);
			// For example, text that parses to 0 or below is logged as a warning and stored as
			// 200.
			if (nonAtomicCommitThreshold > 0)
				return nonAtomicCommitThreshold;
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Could not read non-atomic commit threshold value");
			return DEFAULT_NON_ATOMIC_COMMIT_THRESHOLD;
		}
	}
}
