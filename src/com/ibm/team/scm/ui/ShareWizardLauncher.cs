/*
 * Acts as the invisible first page of the share wizard. On start it navigates to either the ignore
 * review page or the component selection page, and both pages share one input object and one
 * output object. When the chosen page returns, the launcher raises WizardReturn with that page's
 * result and then returns itself, ending the page-function chain.
 */
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common;
using System.Windows.Navigation;
using com.ibm.team.process.client;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.ui {
    /// <summary>
    /// This class is a launcher to brings up the Wizard Pages
    /// </summary>
    public class ShareWizardLauncher: OverridePageFunction 
    {
        private ShareWizardInput wizardInput;

        public event WizardReturnEventHandler WizardReturn;

        /// <summary>
        /// A single output object is passed to whichever page runs, so the values a page fills in
        /// stay on this instance.
        /// </summary>
        private ShareWizardOutput wizardOutput = new ShareWizardOutput();


        public ShareWizardLauncher( ShareWizardInput wizardInput) 
        {
            this.wizardInput = wizardInput;
        }

        protected override void Start() 
        {
            base.Start ();

            // KeepAlive keeps this instance in the navigation journal, so its return handler is
            // still reachable after it navigates away.
            this.KeepAlive = true;

            OverridePageFunction op = new SelectComponentPage(this.wizardInput, this.wizardOutput); 
            if (this.wizardInput.ReviewIgnores  ) 
            {
                op = new ReviewIgnoresPage(this.wizardInput, this.wizardOutput); 
            }


            /*
             * This is a OverridePageFuntion
             * Please notice if you want to utilize this mechanism, please always add your
             * OverridePageFunction when this launcher return.
             */
            op.OverrideReturn +=new System.Windows.Navigation.ReturnEventHandler<WizardReturnEventArgs>(this.wizardPage_Return);
            this.NavigationService.Navigate(op);
        }
		
        public void wizardPage_Return(object sender, System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs> e)
        {
            if (this.WizardReturn != null) 
            {
                this.WizardReturn(this, e.Result);
            }
            // The result is passed on through the event first; returning with null then ends the
            // launcher's own page function.
            this.OnReturn(null );
        }
    }
}
