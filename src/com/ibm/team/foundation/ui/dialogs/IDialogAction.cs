namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// What a DialogButtonPanel's two buttons do: the action button calls PerformAction, the
    /// cancel button CancelAction.
    /// </summary>
    public interface IDialogAction
    {
        void PerformAction();

        void CancelAction();
    }

    /// <summary>
    /// The handler a DialogButtonPanel starts with: its buttons do nothing until the owner sets one.
    /// </summary>
    internal class NoOpPerformActionHandler : IDialogAction
    {
        public void PerformAction()
        {
        }

        public void CancelAction()
        {
        }
    }
}
