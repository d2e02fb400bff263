/*
 * Supplies client preferences inside Visual Studio by extending DefaultPreferenceProvider. The
 * notification, comment auto-subscribe and default-editor flags live in fields that start as true.
 * The external-browser choice is read from the web browser option page once
 * SetWebBrowserOptionPage has provided one, and from the base provider until then.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using System.Windows.Forms;

namespace com.ibm.team.foundation.preference.data
{
   public class VisualStudioPreferenceProvider : DefaultPreferenceProvider
   {
       private preference.pages.WebBrowserOptionPage webBrowserOptionPage;


       private bool enableNotification = true;
       public override bool EnableNotification
       {
           get
           {
               return enableNotification;
           }
           set
           {
               enableNotification = value; 
           }
       }

       private bool autoSubscribeOnComment = true;

       public bool AutoSubscribeOnComment
       {
           get
           {

               return autoSubscribeOnComment;
           }
           set
           {
               autoSubscribeOnComment = value;
           }
       }


       private bool isWebBrowserDefaultEditor = true;
       public bool IsWebBrowserSetAsDefaultEditor
       {
           get
           {
               return isWebBrowserDefaultEditor; 
           }
           set
           {
               isWebBrowserDefaultEditor = value;
           }
       }   

       /// <summary>
       /// Stores the page that UseExternalBrowser reads from. Passing null makes that property fall
       /// back to the base provider.
       /// </summary>
       public void SetWebBrowserOptionPage(pages.WebBrowserOptionPage page)
       {
           webBrowserOptionPage = page;
       }

       public override bool UseExternalBrowser
       {
           get 
           {
               // The page is read on every get, so a value saved on that page shows up here at
               // once.
               if (webBrowserOptionPage != null)
               {
                   return this.webBrowserOptionPage.UseExternalBrowser;
               }
               else
               {
                   return base.UseExternalBrowser;
               }
           }
       }
   }
}
