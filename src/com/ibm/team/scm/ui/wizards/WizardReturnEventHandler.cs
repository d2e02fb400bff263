/*
 * Delegate type for handlers that take a sender and WizardReturnEventArgs.
 */
using com.ibm.team.foundation.ui.wizards;
namespace com.ibm.team.scm.ui.wizards
{
    public delegate void WizardReturnEventHandler( object sender, WizardReturnEventArgs e ); 
}
