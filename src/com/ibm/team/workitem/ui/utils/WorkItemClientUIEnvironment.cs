using System.Collections.Generic;
using System.Windows;
using com.ibm.team.process.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Opens work items in an editor.
    /// </summary>
    public interface IWorkItemEditorHelper
    {
        void OpenWorkItemsInDefaultEditor(DependencyObject parent, List<int> workItemIds, ITeamRepository repository);
    }

    /// <summary>
    /// Holds the work item editor helper of the client; by default work items open as their web
    /// pages in the IDE's web view.
    /// </summary>
    public static class WorkItemClientUIEnvironment
    {
        private static IWorkItemEditorHelper helper = new WebWorkItemEditorHelper();

        public static IWorkItemEditorHelper CurrentWorkItemEditorHelper
        {
            get { return helper; }
            set { helper = value; }
        }
    }

    internal class WebWorkItemEditorHelper : IWorkItemEditorHelper
    {
        public void OpenWorkItemsInDefaultEditor(DependencyObject parent, List<int> workItemIds, ITeamRepository repository)
        {
            foreach (int id in workItemIds)
            {
                WorkItemsUIUtil.OpenWebPage(WorkItemsUIUtil.WorkItemNumberUrl(repository, id));
            }
        }
    }
}
