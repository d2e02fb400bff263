/*
 * Lazily creates one shared factory, which builds a new SnapshotEditViewController for each editor
 * it is asked for.
 */
using System.Windows;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    internal class SnapshotEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        static object lockClass = new object();

        static SnapshotEditViewControllerFactory instance;

        public static SnapshotEditViewControllerFactory DefaultInstance
        {
            get
            {
                // Every read of DefaultInstance takes the lock, so two threads cannot each create
                // an instance.
                lock (lockClass)
                {
                    if(instance == null)
                    {
                        instance = new SnapshotEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }
        
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // Each call returns a new controller; the factory keeps no per-editor state.
            return new SnapshotEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
