/*
 * Creates baseline query edit view controllers, one new controller per request, through a single
 * lazily created factory instance.
 */
using System.Windows;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.scm.ui.editors.query
{
    public class BaselineQueryEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static object lockClass = new object();

        private static BaselineQueryEditViewControllerFactory instance;
        public static BaselineQueryEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock ensures that concurrent first calls create only one instance; every
                // later call returns that same instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new BaselineQueryEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName,
            uint documentId, bool newArtifact)
        {
            // Nothing is cached, so each editor document gets its own controller.
            return new BaselineQueryEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
