/*
 * A TextBox that refuses typed input which int.TryParse cannot read, such as letters. Each text
 * composition is checked on its own, so a lone "-" is refused.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.util
{
       public class NumericTextBox : TextBox
       {
           protected override void OnPreviewTextInput(TextCompositionEventArgs e)
           {
               int result;
               if (!ValidateStringAsNumber(e.Text, out result))
               {
                   // No number, don't handle.
                   e.Handled = true;
               }
               base.OnPreviewTextInput(e);
           }

           private static bool ValidateStringAsNumber(string text, out int result)
           {
               return int.TryParse(text, out result);
           }
       }

}
