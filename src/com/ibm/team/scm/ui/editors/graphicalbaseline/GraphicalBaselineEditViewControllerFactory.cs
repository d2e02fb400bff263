/*
 * Supplies graphical baseline edit view controllers through one shared factory instance that is
 * created on first use.
 */
using System.Windows;
using com.ibm.team.foundation.ui.editors;


namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    public class GraphicalBaselineEditViewControllerFactory :
        IRtcEditViewControllerFactory
    {
        private static GraphicalBaselineEditViewControllerFactory instance = null;

        public static GraphicalBaselineEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock makes the null check and the creation atomic, so concurrent first calls
                // all receive the same instance.
                lock ( lockClass )
                {
                    if ( instance == null )
                    {
                        instance = new GraphicalBaselineEditViewControllerFactory();
                    }
                }
 
                return instance;
            }
        }

        /// <summary>
        /// Each call builds a new controller; newArtifact is not passed on to it.
        /// </summary>
        public RtcEditViewController CreateController( DependencyObject parent,
            string uniqueFileName, uint uniqueDocumentId, bool newArtifact )
        {
            return new GraphicalBaselineEditViewController( parent,
                uniqueFileName, uniqueDocumentId );
        }

        // Avoid race condition during singleton instantiation.
        private static object lockClass = new object();
    }
}
