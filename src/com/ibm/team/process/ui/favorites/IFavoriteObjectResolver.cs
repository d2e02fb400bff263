using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;

namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Each favourite type supplies one of these to turn stored WrapperData back into live objects,
    /// icons and actions.
    /// </summary>
    public interface IFavoriteObjectResolver
    {      
        /**
         * Returns the imaage uri use this to get item icons
         */
        Uri GetIconUri(WrapperData wrapperData);

        /**
         * Returns the wrapped item that the wrapper data represents 
         */
        Wrapper GetWrapperObject(WrapperData wrapperData);

        /// <summary>
        /// Supplies the object used when the favourite is dragged out of the tree.
        /// </summary>
        RTCDragObject GetDragObject(WrapperData wrapperData);

        /**
         * Execute an double click operation on the wrapped item 
         * e.g. open the wrapped item in an editor or view
         */
        void ExecuteDblClickAction(WrapperData wrapperData);

        /**
         * Update the state of the tree items as specified
         * in the list
         * e.g. for refresh action
         */
        void UpdateTreeItems(List<TreeItem> tList);
    }
}
