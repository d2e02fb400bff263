using com.ibm.team.foundation.ui.wizards;
namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>
    /// Code Smell: This is essentially a Combined Boolean enum for MahApps WizardWindow.
    /// Resharper threw Suppression messages about the use of Booleans marked [Pure] and yet
    /// THE MahApps framework required one when it had no true/false outcome.
    ///  For all intents and purposes, a page Closure with Shutdown Mode Configured as
    /// "OnMainWindowClose" -> CANCELLED as it ignores the result output, while 
    /// "OnLastWindowClose" -> FINISHED as the result output has meaning 
    /// </summary>
    public enum WizardResult
    {
        /// <summary>
        /// The FINISHED SHUTDOWN MODE causes the wizard instance to pass back the OUT parameter
        /// 
        /// When This Value is passed to a "PageCompleted" event handler then the OUT parameter shall be
        /// considered an operation result.
        /// </summary>
        Finished,

        /// <summary>
        /// The CANCELLED SHUTDOWN MODE causes the wizard instance to ignore the OUT parameter
        /// 
        /// When This Value is passed to a "PageCompleted" event handler then the OUT parameter 
        /// shall VOID not be considered an operation result. I.e., Pages can Fiddle with the out
        /// paramater, It will just be ignored if they close with the result "CANCELLED" 
        /// </summary>
        Canceled,
    }
}
