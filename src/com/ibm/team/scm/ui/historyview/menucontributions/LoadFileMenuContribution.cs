/*
 * Offers a load-file item for a single selected file item that has a state id, provided the sync
 * cache has a copy file area. The item's command binding comes from a LoadFileHandler that
 * receives that state through a SimpleFileStateProvider.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.historyview.handlers;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.menucontributions {
    
    public class LoadFileMenuContribution : MenuContribution {

        override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            
            if (selection.Count != 1) return;
               
            FileItemWrapper fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
            
            if(fileItemWrapper == null || fileItemWrapper.FileItemStateId == null)  return;
            
            // Without a copy file area the item is not offered at all, rather than being shown
            // disabled.
            if (SyncCache.Instance.GetCopyFileArea() == null) return;
            
            LoadFileHandler handler = new LoadFileHandler(selection.ParentView, fileItemWrapper, new SimpleFileStateProvider(fileItemWrapper.FileItemStateId));
            ContributedMenuItem item = new ContributedMenuItem
            {
                Command = HistoryCommands.LoadFile,
                Header = ScmUIHistoryViewResources.LoadFile_Menu,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 8
            };
            item.CommandBindings.Add(handler.Binding);
            result.Add(item);
        }
    }
}
