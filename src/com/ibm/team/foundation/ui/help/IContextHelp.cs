using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Sets up the context help of the pages of one dialog or wizard: one action handler per page
    /// joins the page's HelpButton to its ContextHelpPanel. IsHelpInvoked is shared by the pages:
    /// once help was asked for, the panels of pages shown later open visible.
    /// </summary>
    public interface IContextHelpManager
    {
        bool IsHelpInvoked { get; set; }

        IContextHelpAction CreateContextHelpActionHandler(FrameworkElement wizardPage, HelpButton button, ContextHelpPanel helpPanel);
    }

    /// <summary>
    /// What a HelpButton does when clicked (Help) and when its panel closes (OnHelpClosing).
    /// </summary>
    public interface IContextHelpAction
    {
        void Help();

        void OnHelpClosing();
    }

    /// <summary>
    /// A panel showing context help; it tells when its close button is pressed.
    /// </summary>
    public interface IHelpPanel
    {
        event EventHandler<EventArgs> HelpClosingEvent;

        void SetHelpContent(UIElement helpContent);
    }

    /// <summary>
    /// The action a HelpButton starts with, until a manager sets one: clicks do nothing.
    /// </summary>
    internal class NoOpHelpActionHandler : IContextHelpAction
    {
        public void Help()
        {
        }

        public void OnHelpClosing()
        {
        }
    }
}
