/*
 * Offers a show-in-history item for exactly one selected change set. It does so only when the
 * change set's view hint marks it as incoming in a change set tree. The item itself comes from the
 * ShowInHistoryItemHandler built for that change set.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions {
    public class ShowInHistoryMenuContribution : MenuContribution {

        private readonly IHistoryViewPackage m_historyViewPackage;

        public ShowInHistoryMenuContribution(IHistoryViewPackage historyViewPackage) {
             m_historyViewPackage = historyViewPackage;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            if (selection.Count != 1) return;
            
            bool typeMatches = false;
            // On a one-element selection, AreAllOfType checks that this element is a
            // ChangeSetWrapper before the cast below.
            if(selection.AreAllOfType(typeof(ChangeSetWrapper))){
                typeMatches = true;
            }

            if (!typeMatches) return;
            
            ChangeSetWrapper singleSelectedChangeset;
            
            singleSelectedChangeset = selection.SelectedElements[0] as ChangeSetWrapper;
            
            if (singleSelectedChangeset == null) return;
            
            ShowInHistoryItemHandler handler = null;
            // Change sets seen in any other view context contribute nothing.
            if (singleSelectedChangeset.ViewHint == WrapperViewContext.CHANGE_SET_TREE_INGOING){
                handler = new ShowInHistoryItemHandler(selection.ParentView, m_historyViewPackage, singleSelectedChangeset);
            } else {
                return;
            }
            
            result.Add(handler.ContributedMenuItem);
        }        
    }
}
