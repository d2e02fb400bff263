/*
 * Keeps a process-wide set of advise managers and passes each operation to one manager that
 * accepts it. Register and Unregister change the set under a lock. The Notify methods give the
 * operation to the first manager, in the set's enumeration order, whose CanHandle is true, and
 * return that manager's answer.
 */
namespace com.ibm.team.foundation.core.processadvise {
    using System.Collections.Generic;
    using com.ibm.team.foundation.core.data;
    using com.ibm.team.foundation.core.operations;
    using System;

    public class AdviseManagerRegistry {

        private HashSet<IAdviseManager> listeners;

        /// <summary>
        /// Created on the first read of DefaultInstance; because the constructor is private, that
        /// property is the only way to get a registry.
        /// </summary>
        private static AdviseManagerRegistry instance;

        public static AdviseManagerRegistry DefaultInstance {
            get {
                if (instance == null) {
                    instance = new AdviseManagerRegistry();
                }
                return instance;
            }
        }

        private object lockobject = new object();

        private AdviseManagerRegistry() {
            listeners = new HashSet<IAdviseManager>();
        }

        /// <summary>
        /// Adding a manager that is already in the set changes nothing.
        /// </summary>
        public void Register(IAdviseManager listener) {
            lock (lockobject) {
                listeners.Add(listener);
            }
        }

        public void Unregister(IAdviseManager listener) {
            lock (lockobject) {
                if (listeners.Contains(listener)) {
                    listeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Only one manager is asked. If no manager accepts the operation, or none is registered,
        /// the result is false.
        /// </summary>
        public bool NotifyListenersForNewAdvice(AbstractOperation operation, OperationData[] data) {
            foreach (IAdviseManager listener in listeners) {
                if (listener.CanHandle(operation)) {
                    return listener.HandleNewAdvice(operation, data);
                }
            }
            return false;
        }

        public bool NotifyListenersForOperationSuccess(AbstractOperation operation) {
            foreach (IAdviseManager listener in listeners) {
                if (listener.CanHandle(operation)) {
                    return listener.HandleOperationSuccess(operation);
                }
            }
            return false;
        }
    }
}
