namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// The buttons of a WizardButtonPanel: each calls its method on the page set as handler.
    /// </summary>
    public interface IWizardNavigation
    {
        void GoBack();

        void GoNext();

        void Finish();

        void Cancel();
    }

    /// <summary>
    /// What the hyperlink of a TopPanel does.
    /// </summary>
    public interface ITopPanelAction
    {
        void OnHyperLinkClick();
    }

    /// <summary>
    /// How a wizard ended; WizardMainDialogBox closes with true for Finished only.
    /// </summary>
    public enum WizardResult
    {
        Finished,
        Canceled,
        FINISH = Finished,
    }

    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
