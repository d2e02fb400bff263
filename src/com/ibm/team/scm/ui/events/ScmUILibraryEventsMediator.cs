/*
 * Keeps one lazily created mediator per process, through which callers raise a share-folder event
 * that passes the given parent object as the sender.
 */
using System;
using System.Windows;

namespace com.ibm.team.scm.ui.events {
    public class ScmUILibraryEventsMediator {
        public event EventHandler<System.EventArgs> ShareAFolderToJazzEvent;
        public void OnShareAFolderToJazzEvent(DependencyObject parent) {
            if (ShareAFolderToJazzEvent != null) {
                ShareAFolderToJazzEvent(parent, new System.EventArgs());
            }
        }

        private static readonly Object LockObject = new Object();
        private static ScmUILibraryEventsMediator _defaultInstance;
        public static ScmUILibraryEventsMediator DefaultInstance {
            get {
                // The lock makes the null check and the creation one step, so threads racing on
                // first access all receive the same instance.
                lock (LockObject) {
                    if(_defaultInstance==null) {
                        _defaultInstance = new ScmUILibraryEventsMediator();
                    }
                    return _defaultInstance;
                }
            }
        }
    }
}
