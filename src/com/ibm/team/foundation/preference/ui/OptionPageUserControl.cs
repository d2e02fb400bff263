using com.ibm.team.foundation.preference.data;
using System.Windows.Controls;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.ui
{
   /// <summary>
   /// Base class for Team Concert option page user controls.
   /// </summary>
   public class OptionPageUserControl : UserControl
   {
      public OptionPageUserControl()
         : base()
      {
         // WPF can raise Loaded more than once for the same control, so overrides of
         // InitializeUIOnOpen should fully reload their state.
         Loaded += new System.Windows.RoutedEventHandler(OptionPageUserControl_Loaded);
      }

      private void OptionPageUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
      {
          InitializeUIOnOpen();
      }

      public virtual void InitializeUIOnOpen()
      {
          // Nothing in this class
      }

      public virtual void SetOptionPage(TeamConcertOptionPage optionPage)
      {
          // Nothing in this class
      }

      /// <summary>
      /// Returning false makes TeamConcertOptionPage cancel the apply and keep the dialog open.
      /// </summary>
      public virtual bool OnSave()
      {
          return true;
      }
   }
}
