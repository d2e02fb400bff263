/*
 * Lazily creates a single factory that builds one SnapshotQueryEditViewController per opened
 * snapshot query document, passing its parent, file name, document id and new-artifact flag
 * through unchanged.
 */
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.repository.common;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// Factory class for the Query Snapshot Editor.
    /// </summary>
    public class SnapshotQueryEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static object lockClass = new object();
        private static SnapshotQueryEditViewControllerFactory instance;

        public static SnapshotQueryEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock makes the first creation happen once even with concurrent callers;
                // every later call returns that same instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new SnapshotQueryEditViewControllerFactory();
                    }
                }

                return instance;
            }
        }

        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // Each call returns a fresh controller; nothing is cached per document.
            return new SnapshotQueryEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
