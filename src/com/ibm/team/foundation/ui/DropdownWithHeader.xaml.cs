/*
 * Shows one child control in a dropdown under a header label, where the dropdown's visibility can
 * be switched on and off. Visibility changes are reported through INotifyPropertyChanged, so
 * bindings on ShowDropdown refresh. The constructor sets the header, brings the dropdown element
 * to the requested visibility and adds the child as the dropdown's only item.
 */
namespace com.ibm.team.foundation.ui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Interaction logic for DropdownWithHeader.xaml
    /// </summary>
    public partial class DropdownWithHeader : UserControl, INotifyPropertyChanged
    {   
        bool IsDropDownCreated = false;

        public Visibility ShowDropdown { get; private set; }

        public string HeaderLabel
        {
            get
            {
                return DropDownHeader.Content.ToString();
            }
        }

        public Control DropDownMenuControl { get; private set; }

        public MenuItem DropDownMenuItem { get; private set; }


        /// <summary>
        /// Constructor for the DropdownWithHeader control
        /// </summary>
        public DropdownWithHeader(string header, bool showDropDown, Control childControl )
        {
            InitializeComponent();
            DropDownHeader.Content = header;
            // Set before ShowDropDown, so the property already matches. The call then only updates
            // the DropDown element, and raises a change only if that element was in the other
            // state.
            this.ShowDropdown = (showDropDown) ? Visibility.Visible : Visibility.Collapsed;
            ShowDropDown(showDropDown);  
            this.DropDownMenuControl = childControl;
            DropDownItemsHolder.Items.Add(childControl);            
        }

        public void ShowDropDown(bool show)
        {
            // Acts only on a real change: asking for the state the element is already in does
            // nothing and raises no event.
            bool dropdownVisible = DropDown.Visibility == Visibility.Visible;
            if (show && !dropdownVisible)
            {
                DropDown.Visibility = Visibility.Visible;
                this.ShowDropdown = Visibility.Visible;
                this.OnPropertyChanged("ShowDropdown");
            }
            else if (!show && dropdownVisible)
            { 
                DropDown.Visibility = Visibility.Collapsed;
                this.ShowDropdown = Visibility.Collapsed;
                this.OnPropertyChanged("ShowDropdown");
            }                
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
