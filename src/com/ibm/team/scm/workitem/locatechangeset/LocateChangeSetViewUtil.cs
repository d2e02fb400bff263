using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// Opens the Locate Change Sets editor: a window holding the locate control, started from what
    /// it is given (work items or change sets to look for, or workspaces, baselines or snapshots to
    /// look in), or empty.
    /// </summary>
    public static class LocateChangeSetViewUtil
    {
        /// <summary>
        /// The work items win when both lists are given.
        /// </summary>
        public static void ShowLocateChangeSetEditor(ITeamRepository repository, List<WorkItemWrapper> workItems, List<ChangeSetData> changeSets)
        {
            Show(workItems != null ? new LocateChangeSetControl(repository, workItems)
                : changeSets != null ? new LocateChangeSetControl(repository, changeSets)
                : new LocateChangeSetControl());
        }

        /// <summary>
        /// The first list given is the one looked in.
        /// </summary>
        public static void ShowLocateChangeSetEditor(ITeamRepository repository, List<WorkspaceWrapper> workspaces, List<BaselineWrapper> baselines, List<SnapshotWrapper> snapshots)
        {
            Show(workspaces != null ? new LocateChangeSetControl(repository, workspaces)
                : baselines != null ? new LocateChangeSetControl(repository, baselines)
                : snapshots != null ? new LocateChangeSetControl(repository, snapshots)
                : new LocateChangeSetControl());
        }

        public static void ShowEmptyLocateChangeSetEditor()
        {
            Show(new LocateChangeSetControl());
        }

        private static void Show(LocateChangeSetControl control)
        {
            Window editor = new Window
            {
                Title = FilesystemClientResourceUtil.LocateChangesetEditorTitle,
                Content = control,
                Width = 900,
                Height = 650,
            };
            editor.Show();
        }
    }
}
