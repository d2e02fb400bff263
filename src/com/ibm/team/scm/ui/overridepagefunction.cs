using com.ibm.team.foundation.ui.wizards;
using System.Windows.Navigation;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Lets code outside the page raise its return event through OverrideOnReturn.
	/// </summary>
	public class OverridePageFunction: PageFunction<WizardReturnEventArgs>
	{
		public event ReturnEventHandler<WizardReturnEventArgs> OverrideReturn;
	
		/// <summary>
		/// Invoke this event handler, if it is
		/// not <c>null</c>.
		/// </summary>
		/// <param name="e">Arguments.</param>
		public void OverrideOnReturn(ReturnEventArgs<WizardReturnEventArgs> e)
		{
			// With no subscriber the call does nothing.
			if (OverrideReturn != null)
				OverrideReturn(this, e);
        }
    }
}
