using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// What SccProviderService's share workflow asks of the user, offered by the package under
    /// SSccInteractionService (so that a test package can answer without dialogs).
    /// </summary>
    public interface ISccInteractionService
    {
        /// <summary>The progress viewer share operations run under.</summary>
        IProgressViewer GetProgressViewer(string title);

        /// <summary>
        /// Asks where the sandbox goes, proposing sandbox. False: the user declined; true: sandbox
        /// holds the location chosen.
        /// </summary>
        bool? GetSandboxLocation(ref string sandbox);

        /// <summary>Runs the share wizard on input; false when it was not finished.</summary>
        bool GetWizardOutput(ShareWizardInput input, out ShareWizardOutput output);
    }
}
