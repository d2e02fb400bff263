/*
 * Empty implementations of the top-panel hyperlink action and the wizard navigation interfaces,
 * for places that need a handler whose calls do nothing.
 */
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.wizards
{
    class NoOpTopPanelActionHandler : ITopPanelAction
    {
        public void OnHyperLinkClick()
        {

        }
    }
    
    class NoOpWizardButtonClickHandler : IWizardNavigation
    {
        public void GoBack()
        {
        }

        public void GoNext()
        {

        }

        public void Finish()
        {
            
        }

        public void Cancel()
        {
        }
    }
}
