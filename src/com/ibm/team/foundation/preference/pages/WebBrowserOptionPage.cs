using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.preference.pages
{
   /// <summary>
   /// Team Concert Web Browser Option Preference Page.
   /// </summary>
   [ClassInterface(ClassInterfaceType.AutoDual)]
   [Guid("BF53BB5E-19B7-4e55-A9E7-A67E5FB46B0B")]
   public class WebBrowserOptionPage : TeamConcertOptionPage
   {
       /// <summary>
       /// The base constructs a WebBrowserOptionUI, which reads and writes UseExternalBrowser.
       /// </summary>
       public WebBrowserOptionPage()
         : base(typeof(ui.WebBrowserOptionUI))
      {
      }

      /// <summary>
      /// False by default, meaning the internal browser. The Visible attribute on the property lets
      /// DialogPage store it with the page settings.
      /// </summary>
      private bool useExternalBrowserOption = false;

      /// <summary>
      /// Indicates whether the Team Concert client should use an external web browser.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      public bool UseExternalBrowser
      {
         get
         {
            return useExternalBrowserOption;
         }

         set
         {
            useExternalBrowserOption = value;
         }
      }
   }
}
