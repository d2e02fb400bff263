/*
 * Lazily creates one shared factory that returns a new WorkspaceEditViewController for each editor
 * request, using the same locked pattern as the snapshot factory.
 */
using com.ibm.team.scm.common;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using EditOverviewTab = com.ibm.team.scm.ui.editors.workspace.WorkspaceEditOverviewTab;
using EditorData = com.ibm.team.scm.ui.editors.workspace.WorkspaceEditorData;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.scm.ui.editors.workspace
{
    internal class WorkspaceEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        static object lockClass = new object();

        static WorkspaceEditViewControllerFactory instance;

        public static WorkspaceEditViewControllerFactory DefaultInstance
        {
            get
            {
                // Because the check and the creation sit inside the lock, concurrent first reads
                // still produce a single instance, and every caller gets that same object.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }
        
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // A new controller is built for each request from the given parent, file name,
            // document id and new-artifact flag.
            return new WorkspaceEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
