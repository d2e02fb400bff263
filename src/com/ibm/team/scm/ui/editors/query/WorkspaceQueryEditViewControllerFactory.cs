/*
 * Lazily creates a single factory that builds one WorkspaceQueryEditViewController per opened
 * workspace query document, passing its parent, file name, document id and new-artifact flag
 * through unchanged.
 */
using com.ibm.team.foundation.ui.editors;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// Factory class for the Query Workspace Editor.
    /// </summary>
    public class WorkspaceQueryEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static object lockClass = new object();
        private static WorkspaceQueryEditViewControllerFactory instance;

        public static WorkspaceQueryEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock ensures only one instance is created even if several threads ask at
                // once; later calls return it.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceQueryEditViewControllerFactory();
                    }
                }

                return instance;
            }
        }

        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // Each call returns a fresh controller; nothing is cached per document.
            return new WorkspaceQueryEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
