/*
 * Lazily created singleton that holds a set of URL listeners. NotifyListeners hands the URL to the
 * first listener whose CanOpen accepts it and returns that listener's Open result, or false when
 * none accepts. HashSet iteration order is not defined, so when several listeners accept the same
 * URL, which one opens it is not fixed.
 */
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.foundation.ui.registry
{
    public class OpenUrlListenerRegistry
    {
        private static OpenUrlListenerRegistry instance;
        private HashSet<IOpenUrlListener> listeners;
        

        public static OpenUrlListenerRegistry DefaultInstance {
            get{
                // The instance is created on first access.
                if (instance == null) {
                    instance = new OpenUrlListenerRegistry();
                }
                return instance;
            }
        }

        private OpenUrlListenerRegistry() {
            listeners = new HashSet<IOpenUrlListener>();
        }

        public void Register(IOpenUrlListener listener)
        {
            // Registering the same listener again has no effect.
            listeners.Add(listener);
        }

        public void Unregister(IOpenUrlListener listener) {
            if (listeners.Contains(listener)) {
                listeners.Remove(listener);
            }
        }

        public bool NotifyListeners(DependencyObject dependencyObject, string url)
        {
            foreach (var listener in listeners)
            {
                if (listener.CanOpen(url))
                {
                    // Stops at the first listener that accepts the URL, even if its Open returns
                    // false.
                    return listener.Open(dependencyObject, url);
                }
            }
            return false;
        }
    }
}
