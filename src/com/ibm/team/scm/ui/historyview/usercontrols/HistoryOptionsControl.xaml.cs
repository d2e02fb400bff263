using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.validations;

namespace com.ibm.team.scm.ui.historyview.usercontrols {
    /// <summary>
    /// Interaction logic for HistoryOptionsControl.xaml
    /// </summary>
    public partial class HistoryOptionsControl : UserControl {

		#region Properties
        public IHistoryOptions HistoryOptionsPage { get; set; }
        #endregion

		#region Constructor

        /// <summary>
        /// Binds the text box to its own Text so validation rules can run without a data source.
        /// Values are capped at 1024 by the validation rule.
        /// </summary>
        public HistoryOptionsControl() {
            InitializeComponent();
            //Work around to prevent the hosted control text box from being used with a binding path
            Binding binding = new Binding();
            binding.Source = TextBox_EntriesToShow;
            binding.Path = new PropertyPath("Text");
            binding.ValidationRules.Add(new MaxIntValidationRule(1024));
            TextBox_EntriesToShow.SetBinding(TextBox.TextProperty, binding);
        }
        #endregion

		#region Operations

        public void InitializeOptions() {
            TextBox_EntriesToShow.Text = HistoryOptionsPage.EntriesToShow.ToString();
            CheckBox_AllInRepository.IsChecked = HistoryOptionsPage.ShowUndoneChanges;
        }

        /// <summary>
        /// Returns false and leaves the options unchanged if the entry count fails validation.
        /// UpdateSource must run first so the validation errors are current.
        /// </summary>
        public bool UpdateSource() {
            //Hosted control doesn't have a default binding source. Perform manual update instead.
            TextBox_EntriesToShow.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            if (Validation.GetErrors(TextBox_EntriesToShow).Count != 0) {
                return false;
            }
            HistoryOptionsPage.EntriesToShow = this.ReadEntriesToShowValue();
            // An indeterminate (null) check state is stored as false.
            HistoryOptionsPage.ShowUndoneChanges = CheckBox_AllInRepository.IsChecked == true ? true : false;
            return true;
        }
        private int ReadEntriesToShowValue() {
            int entriesToShow;
            PosIntValidationRule.ReadIntegerValue(this.TextBox_EntriesToShow.Text, out entriesToShow);
            if (entriesToShow > 0)
            {
                return entriesToShow;
            }
            // We should never get here because the field is validated
            RTCTrace.Msg(TraceLevel.Warning, "Could not read history entries to show value");

            // A fallback of 100 is used when the text does not parse as a positive integer.
            return 100;
        }

        #endregion
    }
}
