/*
 * Views reach the Change Explorer only through this shared instance: OnOpenInChangeExplorer wraps
 * the list in event args and raises the event to every subscribed handler.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.data
{
    /// <summary>
    /// Carries requests to show change sets in the Change Explorer from the views that find them
    /// (merge gaps) to the explorer's listener.
    /// </summary>
    public class MergeGapEventMediator
    {
        private static readonly MergeGapEventMediator instance = new MergeGapEventMediator();

        public static MergeGapEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<OpenInChangeExplorerEventArgs> OpenInChangeExplorerEventHandler;

        public void OnOpenInChangeExplorer(object sender, List<ChangeSetWrapper> changeSets)
        {
            // Copying the delegate keeps an unsubscribe on another thread, between the check and
            // the call, from leaving a null to invoke; with no subscriber the request is dropped.
            EventHandler<OpenInChangeExplorerEventArgs> handler = OpenInChangeExplorerEventHandler;
            if (handler != null)
            {
                handler(sender, new OpenInChangeExplorerEventArgs(changeSets));
            }
        }
    }

    public class OpenInChangeExplorerEventArgs : EventArgs
    {
        public OpenInChangeExplorerEventArgs(List<ChangeSetWrapper> changeSets)
        {
            // A null list becomes empty, so handlers can iterate ChangeSets without checking.
            ChangeSets = changeSets ?? new List<ChangeSetWrapper>();
        }

        public List<ChangeSetWrapper> ChangeSets { get; private set; }
    }
}
