using com.ibm.team.foundation.ui.wizards;
namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>
    ///     Delegate for custom return event handler that can be triggered by multiple NavigationWindow user controls.
    /// </summary>
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);

    /// <summary>
    ///     Defines data relayed between return event handler, e.g. indicating whether wizard finished or was cancelled.
    /// </summary>
    public class WizardReturnEventArgs
    {
        private readonly object data;

        private readonly WizardResult result;

        /// <summary>
        /// Immutable pair of the outcome and an optional payload; data may be null.
        /// </summary>
        public WizardReturnEventArgs(WizardResult result, object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result
        {
            get { return result; }
        }

        public object Data
        {
            get { return data; }
        }
    }
}
