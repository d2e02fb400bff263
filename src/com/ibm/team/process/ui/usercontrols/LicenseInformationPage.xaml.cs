/*
 * Shows a list of contributor license entries and the details of whichever one is selected.
 * FillInLicenseDetails wraps each license DTO in a list item, appends it to CALDetailItems, hides
 * the progress indicator, shows the list and binds it. Both a selection change and the end of
 * FillInLicenseDetails call SetDetails. SetDetails fills the product, description, edition and
 * status text, then calls CreateLinks. CreateLinks rebuilds the "more info" and "buy" hyperlinks
 * and stores their URLs in two fields, which the click handlers read. So a click always opens the
 * URL of the item most recently shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ServiceModel;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository;
using com.ibm.team.process.ui.itemssources;
using com.ibm.team.process.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.process.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for LicenseInformationPage.xaml
    /// </summary>
    public partial class LicenseInformationPage : UserControl
    {
        /// <summary>
        /// Items are only ever added to this collection, so each FillInLicenseDetails call appends
        /// to whatever earlier calls added.
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_CALDetailItem> CALDetailItems = new WorkerThreadObservableCollection<ListBox_CALDetailItem>();

        public LicenseInformationPage()
        {
            InitializeComponent();
        }

        private void ListBox_CALs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-cast gives null when nothing is selected, and then the detail fields keep
            // their previous contents.
            ListBox_CALDetailItem theItem = _ListBox_CALs.SelectedItem as ListBox_CALDetailItem;
            if (theItem != null)
            {
                SetDetails(theItem);
            }
        }

        public void FillInLicenseDetails(ContributorLicenseTypeDTO[] licenses)
        {
            // A null or empty array adds no items, but the steps below still run, so the list
            // replaces the progress indicator either way.
            if (licenses != null && licenses.Length > 0)
            {
                foreach (ContributorLicenseTypeDTO license in licenses)
                {
                    CALDetailItems.Add(new ListBox_CALDetailItem(license));
                }
            }
            _ListBox_CALs.Visibility = Visibility.Visible;
            _Progress_Border.Visibility = Visibility.Hidden;
            _Text_Block_Block_Progress.Visibility = Visibility.Hidden;
            _ListBox_CALs.ItemsSource = CALDetailItems;

            // adjust the selection in license list
            // don't know why the desc is not showing when auto selecting the first item
            ListBox_CALDetailItem theItem = _ListBox_CALs.SelectedItem as ListBox_CALDetailItem;
            if (theItem != null)
            {
                SetDetails(theItem);
            }
        }

        private void SetDetails(ListBox_CALDetailItem item)
        {
            ContributorLicenseTypeDTO theLicense = item.Handle;
            if (theLicense != null)
            {
                _Text_Block_Product.Text = theLicense.ProductName;
                _Text_Box_Description.Text = theLicense.Description;
                // Trial licenses show a fixed resource string instead of their variant name.
                if (theLicense.Trial)
                {
                    _Text_Block_Edition.Text = ProcessUIResources.Trial_Edition_CAL;
                }
                else
                {
                    _Text_Block_Edition.Text = theLicense.VariantName;
                }
                // A non-null DisabledReason is inserted into the deactivated format string, and a
                // null one means the license counts as activated.
                if (theLicense.DisabledReason != null)
                {
                    _Text_Block_Status.Text = String.Format(ProcessUIResources.Deactivated_CAL, theLicense.DisabledReason);
                }
                else
                {
                    _Text_Block_Status.Text = ProcessUIResources.Activated_CAL;
                }
                // Links are rebuilt only when the item has a license handle, so an item without
                // one leaves the previous item's links in place.
                CreateLinks(item);
            }
        }

        private string moreInfoLink;
        private string buyCALLink;

        /// <summary>
        /// The order matters on failure: moreInfoLink is stored only after new Uri(InfoURL)
        /// succeeds, but buyCALLink is stored before new Uri(BuyURL). If a URL throws, the steps
        /// after it are skipped and the text blocks keep the earlier links.
        /// </summary>
        private void CreateLinks(ListBox_CALDetailItem item)
        {
            try
            {
                ContributorLicenseTypeDTO theLicense = item.Handle;
                string theUrlText = String.Format(ProcessUIResources.More_Info_CAL, theLicense.ProductName);
                Run theRun = new Run(theUrlText);
                Hyperlink theLink = new Hyperlink(theRun);
                theLink.NavigateUri = new Uri(theLicense.InfoURL);
                moreInfoLink = theLicense.InfoURL;
                theLink.Name = "UrlForMoreInfoLink";
                theLink.Click += new RoutedEventHandler(NavigateToMoreInfo);

                _Text_Block_Info.Inlines.Clear();
                _Text_Block_Info.Inlines.Add(theLink);

                // The buy text is formatted with the list item's Name, while the info text uses
                // the license's ProductName.
                string theBuyUrlText = String.Format(ProcessUIResources.Buy_CAL, item.Name);
                Run buyLinkRun = new Run(theBuyUrlText);
                Hyperlink buyLink = new Hyperlink(buyLinkRun);
                buyLink.Name = "UrlForBuyLink";
                buyCALLink = theLicense.BuyURL;
                buyLink.NavigateUri = new Uri(buyCALLink);
                buyLink.Click += new RoutedEventHandler(NavigateToBuy);
                _Text_Block_Buy.Inlines.Clear();
                _Text_Block_Buy.Inlines.Add(buyLink);

            }
            catch (Exception ex)
            {
                // Any exception during link building is only traced as a warning, so a bad URL
                // never reaches the caller.
                RTCTrace.Msg(TraceLevel.Warning, "Error creating more infor and buy links " + ex);
            }
        }

        private void NavigateToMoreInfo(object sender, RoutedEventArgs e)
        {
            // The click starts the URL stored by the last CreateLinks call through Process.Start,
            // rather than reading the hyperlink's NavigateUri.
            System.Diagnostics.Process.Start(moreInfoLink);
        }

        private void NavigateToBuy(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(buyCALLink);
        }


    }
}
