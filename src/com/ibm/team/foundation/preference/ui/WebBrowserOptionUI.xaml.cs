/*
 * Lets the user choose between the internal and external web browser and keeps that choice on the
 * WebBrowserOptionPage. The choice is held in a field, updated by the Checked handler, and copied
 * to the page only in OnSave, so cancelling leaves the page unchanged.
 */
using System;
using com.ibm.team.foundation.preference.data;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.ui
{
   /// <summary>
   /// Interaction logic for WebBrowserOptionUI.xaml
   /// </summary>
   public partial class WebBrowserOptionUI : OptionPageUserControl
   {
      private WebBrowserOptionPage webBrowserOptionPage;
      private bool useExternalBrowser = false;

      public WebBrowserOptionUI()
      {
         InitializeComponent();
         // These handlers, like InitializeUIOnOpen and OnSave, read the page, so SetOptionPage
         // must have supplied a WebBrowserOptionPage first.
         internalWebBrowser.Initialized += new System.EventHandler(browserOptionInternalWebBrowser_Initialized);
         externalWebBrowser.Initialized += new System.EventHandler(browserOptionExternalWebBrowser_Initialized);
      }

      private void browserOptionExternalWebBrowser_Initialized(object sender, EventArgs e)
      {
         externalWebBrowser.IsChecked = webBrowserOptionPage.UseExternalBrowser;
      }

      private void browserOptionInternalWebBrowser_Initialized(object sender, EventArgs e)
      {
         internalWebBrowser.IsChecked = !webBrowserOptionPage.UseExternalBrowser;
      }

      public override void InitializeUIOnOpen()
      {
         useExternalBrowser = webBrowserOptionPage.UseExternalBrowser;
         // The two controls are always set to opposite values, so exactly one appears chosen.
         internalWebBrowser.IsChecked = !useExternalBrowser;
         externalWebBrowser.IsChecked = useExternalBrowser;
      }

      public override void SetOptionPage(TeamConcertOptionPage optionPage)
      {
         webBrowserOptionPage = optionPage as WebBrowserOptionPage;
      }

      public override bool OnSave()
      {
         webBrowserOptionPage.UseExternalBrowser = useExternalBrowser;
         return true;
      }

      private void WebBrowserOption_Checked(object sender, RoutedEventArgs e)
      {
         // Only the external control decides the value. Any other state, including null, means the
         // internal browser.
         useExternalBrowser = externalWebBrowser.IsChecked == true;
      }
   }
}
