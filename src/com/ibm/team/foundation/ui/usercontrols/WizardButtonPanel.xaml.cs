/*
 * A reusable wizard button bar whose four buttons forward their clicks to one navigation handler,
 * and whose enable flags are bindable properties that raise PropertyChanged. The handler starts as
 * a no-op and is replaced through SetNavigationHandler. Back's enabled state can be set by the
 * page or, if the page never sets it, taken from the hosting NavigationService when the panel
 * loads.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// The Back, Next, Finish and Cancel buttons of a wizard page; each calls the navigation
    /// handler the page sets (usually the page itself). Next and Finish start disabled, Cancel
    /// enabled, Back enabled when the wizard has a page to go back to.
    /// </summary>
    public partial class WizardButtonPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as a no-op handler, so clicks made before SetNavigationHandler is called do
        /// nothing instead of failing.
        /// </summary>
        private IWizardNavigation navigationHandler;
        private bool enableBackButton;
        private bool enableNextButton;
        private bool enableFinishButton;
        private bool enableCancelButton;
        /// <summary>
        /// Becomes true once EnableBackButton is set through its property, and stops OnLoaded from
        /// replacing that value.
        /// </summary>
        private bool backButtonSet;

        public event PropertyChangedEventHandler PropertyChanged;

        public WizardButtonPanel()
        {
            InitializeComponent();
            _Button_Back.Content = UiUtilsResources.WizardButtonPanel_Back;
            _Button_Next.Content = UiUtilsResources.WizardButtonPanel_Next;
            _Button_Finish.Content = UiUtilsResources.WizardButtonPanel_Finish;
            _Button_Cancel.Content = UiUtilsResources.BasicMessageDialog_button_cancel;
            // Each button's DataContext is this panel, so its bindings resolve against the Enable
            // properties and update when Notify fires.
            _Button_Back.DataContext = this;
            _Button_Next.DataContext = this;
            _Button_Finish.DataContext = this;
            _Button_Cancel.DataContext = this;
            // Only Cancel starts enabled; Back, Next and Finish stay false until they are set or
            // until OnLoaded works out Back.
            enableCancelButton = true;
            navigationHandler = new NoOpWizardButtonClickHandler();
        }

        public bool EnableBackButton
        {
            get { return enableBackButton; }
            // Setting the property, even to false, marks Back as chosen by the page, so the
            // navigation-based default in OnLoaded is skipped.
            set { enableBackButton = value; backButtonSet = true; Notify("EnableBackButton"); }
        }

        public bool EnableNextButton
        {
            get { return enableNextButton; }
            set { enableNextButton = value; Notify("EnableNextButton"); }
        }

        public bool EnableFinishButton
        {
            get { return enableFinishButton; }
            set { enableFinishButton = value; Notify("EnableFinishButton"); }
        }

        public bool EnableCancelButton
        {
            get { return enableCancelButton; }
            set { enableCancelButton = value; Notify("EnableCancelButton"); }
        }

        public void SetNavigationHandler(IWizardNavigation handler)
        {
            // The handler is stored as given and called by the click methods without a null check,
            // so it must not be null.
            navigationHandler = handler;
        }

        private void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Writes the field directly rather than the property, so backButtonSet stays false and
            // each later Loaded recomputes Back from the journal.
            if (!backButtonSet)
            {
                NavigationService navigation = NavigationService.GetNavigationService(this);
                // With no NavigationService (for example, when the panel is not hosted in a
                // navigating frame) Back is disabled.
                enableBackButton = navigation != null && navigation.CanGoBack;
                Notify("EnableBackButton");
            }
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            navigationHandler.GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            navigationHandler.GoNext();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            navigationHandler.Finish();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            navigationHandler.Cancel();
        }
    }
}
