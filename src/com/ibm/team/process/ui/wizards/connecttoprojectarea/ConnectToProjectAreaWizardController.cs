using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.client;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// The connect-to-project-areas wizard: a repository page (skipped when the repository is
    /// given), then the project areas page; Finish connects and disconnects the chosen areas in
    /// the background.
    /// </summary>
    public class ConnectToProjectAreaWizardController : WizardControllerWithOperationRunner
    {
        public ConnectToProjectAreaWizardController(DependencyObject parent, string dialogTitle, ConnectToProjectAreaWizardData data)
            : base(parent, dialogTitle)
        {
            WizardData = data;
        }

        private ConnectToProjectAreaWizardData Data
        {
            get { return (ConnectToProjectAreaWizardData)WizardData; }
        }

        public override Page CreateFirstPage()
        {
            if (Data.IsPreSelectedRepository && Data.SelectedRepository != null)
            {
                return new ConnectProjAreaPageFn2(this);
            }
            return new ConnectProjAreaRepositoryPage(this);
        }

        public override Page CreateNextPage(Page currentPage)
        {
            return new ConnectProjAreaPageFn2(this);
        }

        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 2);
            try
            {
                IProcessClient processClient = ProcessFactory.GetProcessClient();
                if (Data.ProjectAreasToConnect.Count > 0)
                {
                    processClient.ConnectProjectAreas(Data.ProjectAreasToConnect);
                }
                monitor.Worked(1);
                if (Data.ProjectAreasToDisconnect.Count > 0)
                {
                    processClient.DisconnectProjectAreas(Data.ProjectAreasToDisconnect);
                }
                monitor.Worked(1);
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
