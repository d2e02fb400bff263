/*
 * Keeps the team advisor tool window in step with operation advice. On first access the single
 * instance looks up the ITeamAdvisor service and subscribes to CoreEventsMediator's
 * NewOperationAdvice. Each batch of advice then clears AdviseDataModel and adds every operation to
 * it, and the view is refreshed after each change. The view is reached through the tool window,
 * which a silent batch requests with false instead of true.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.process.ui.teamadvisor.data;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    public class ProcessAdvisor
    {
        private static ProcessAdvisor instance;
        private readonly ITeamAdvisor teamAdvisor;
        private static readonly object object_lock = new object();

        private ProcessAdvisor()
        {
            this.teamAdvisor = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(STeamAdvisor)) as ITeamAdvisor;
            // The handler is attached only here, so advice raised before DefaultInstance is first
            // read is not received.
            CoreEventsMediator.DefaultInstance.NewOperationAdvice += new EventHandler<AdviseEventArgs>(NewOperationAdvice);
        }

        private static void NewOperationAdvice(object sender, AdviseEventArgs e)
        {
            // A null event or a null advice list leaves the model and the view untouched; an empty
            // list still clears them.
            if (e != null && e.Advises != null)
            {
                DefaultInstance.ClearView(e.IsSilent);

                foreach (OperationData op in e.Advises)
                {
                    DefaultInstance.AddOperation(op, e.IsSilent);
                }
            }
        }

        public static ProcessAdvisor DefaultInstance
        {
            get
            {
                lock (object_lock)
                {
                    if (instance == null)
                    {
                        instance = new ProcessAdvisor();
                    }
                }
                return instance;
            }
        }

        public TeamAdvisorToolWindow GetToolWindow()
        {
            return teamAdvisor.GetToolWindow(true);
        }

        public void ClearView(bool isSilent)
        {
            AdviseDataModel.DefaultInstance.ClearData();
            GetView(isSilent).UpdateView();
        }

        public void AddOperation(OperationData operationData, bool isSilent)
        {
            AdviseDataModel.DefaultInstance.AddItem(operationData);
            // UpdateView runs once per added operation, so a batch of three operations refreshes
            // the view four times, counting the clear.
            GetView(isSilent).UpdateView();
        }

        private com.ibm.team.process.ui.teamadvisor.view.TeamAdvisorUserControl GetView(bool isSilent)
        {
            return this.teamAdvisor.GetToolWindow(!isSilent).GetTeamAdvisorView();
        }

        public IEnumerable<OperationData> GetOperationsList()
        {
            return AdviseDataModel.DefaultInstance.GetData();
        }
    }
}
