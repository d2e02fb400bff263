using com.ibm.team.scm.ui.validations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Options for the Search
    /// </summary>  
    public partial class SearchOptionsControl : UserControl
    {
        /// <summary>
        /// The Options Page for the search, e.g. where the configuration is stored
        /// </summary>  
        public ISearchOptions SearchOptionsPage { get; set; }

        /// <summary>
        /// Constructor for the SearchOptionsControl
        /// </summary>
        public SearchOptionsControl()
        {
            InitializeComponent();

            // Establish the validation rules for the control.
            Binding searchNumber = new Binding
            {
                Source = TextBox_SearchEntriesToShow,
                Path = new System.Windows.PropertyPath("Text"),
            };
            // The rule is attached to a binding whose source is the same TextBox, so the binding
            // exists only to run validation against the typed text; 1024 is the upper bound passed
            // in.
            searchNumber.ValidationRules.Add(new MaxIntValidationRule(1024));
            TextBox_SearchEntriesToShow.SetBinding(TextBox.TextProperty, searchNumber);
        }

        /// <summary>
        /// Initialise the Options
        /// </summary>  
        public void InitializeOptions()
        {
            // SearchOptionsPage must be set before this is called, otherwise this dereferences
            // null.
            TextBox_SearchEntriesToShow.Text = SearchOptionsPage.EntriesToShow.ToString();
        }

        /// <summary>
        /// Update the source object with the information the user provided in the UI
        /// </summary>  
        public bool UpdateSource()
        {
            // Make sure the bindings are up to date.
            TextBox_SearchEntriesToShow.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // Validate that the value of the Search Entries to show is valid
            bool validSearch = Validation.GetErrors(TextBox_SearchEntriesToShow).Count == 0;
            // With a validation error the stored EntriesToShow is left unchanged and the caller
            // gets false.
            if (!validSearch)
            {
                return false;
            }

            // Reached only when validation passed, but the text is parsed again since the binding
            // holds no integer.
            SearchOptionsPage.EntriesToShow = ReadEntriesToShowValue();

            return true;
        }

        private int ReadEntriesToShowValue()
        {
            int searchEntriesToShow;
            PosIntValidationRule.ReadIntegerValue(TextBox_SearchEntriesToShow.Text, out searchEntriesToShow);

            // Zero, negative or unparsable text is not stored; 100 is saved in its place and a
            // warning traced, so "0" becomes 100.
            if (searchEntriesToShow > 0)
            {
                return searchEntriesToShow;
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Could not read entries to show value");
            return 100;
        }
    }
}
