/*
 * Removes a section from the team dashboard. It asks the dashboard view, found as a global
 * service, to delete the expander, and drops the stored preference only if that deletion reports
 * success.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.usercontrols.expander;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.process.ui.teamdashboard;

namespace com.ibm.team.feeds.handlers
{
    class DeleteSectionHandler
    {
        private readonly AbstractExpanderItem expander;

        public DeleteSectionHandler(AbstractExpanderItem expander)
        {
            this.expander = expander;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.expander != null)
            {
                var provider = Package.GetGlobalService(typeof(ITeamDashboardUIProvider)) as ITeamDashboardUIProvider;
                if (provider != null)
                {
                    bool bSuccess = provider.GetTeamDashboardView().DeleteSection(this.expander);
                    if (bSuccess == true)
                    {
                        // Skipped when DeleteSection returns false, so the stored preferences
                        // still match the sections shown.
                        TeamDashboardPersistenceManager.Instance.DeletePreference(this.expander);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled exactly when an expander was supplied.
            e.CanExecute = this.expander == null ? false : true;
        }
    }
}
