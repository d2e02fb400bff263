using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// represents a node in a tree with children that need to be fetched asynchronously
    /// </summary>
    public class UnresolvedChildrenPlaceholderItem : TreeItem
    {
        /// <summary>
        /// used to fetch the children - to be added by the client using this component.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground ChildrenProviders;

        /// <summary>
        /// Used as the single child of a node whose real children are not yet loaded; its presence
        /// is what marks the node as unresolved.
        /// </summary>
        public UnresolvedChildrenPlaceholderItem(TreeItem parent)
            : base(UiUtilsResources.UnresolvedChildrenPlaceholderItem_name, 
                null, parent)
        {
        }

        public UnresolvedChildrenPlaceholderItem(TreeItem parent, string name)
            : base(name, 
                null, parent)
        {
        }

        internal void AddChildrenProviderDelegates(List<System.Delegate> result)
        {
            if (ChildrenProviders != null)
            {
                // Copies each subscriber as its own delegate so the caller can invoke and isolate
                // failures one by one.
                result.AddRange(ChildrenProviders.GetInvocationList());
            }
        }
    }

}
