/*
 * Contributes an "open local file" menu entry when exactly one file-like element is selected.
 * CreateMenuItems reduces the selected element to either a sandbox item on disk or a file item
 * wrapper. It builds a FileItemOpenLocalHandler from that item and binds the handler's execute and
 * can-execute callbacks to the OpenLocalFile command on a new menu item, which is added to the
 * result collection. Directories, multi-selections and unrecognized element types contribute
 * nothing.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.filemenu.handlers;
using System.IO;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser.commands;
using System.Windows;
using DTO = com.ibm.team.scm.common;
using System.Windows.Controls;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.filemenu.menucontributions
{
    class FileItemOpenLocalMenuContribution : MenuContribution
    {
        public FileItemOpenLocalMenuContribution()
            : base()
        {
        }

        /// <summary>
        /// Called with the current selection; adds at most one item to result and leaves the
        /// collection untouched on every early return.
        /// </summary>
        public override void CreateMenuItems(Selection selections, ICollection<ContributedMenuItem> result)
        {

            // Only a single selected element is handled; a null selection or a count of 0, 2 or
            // more adds nothing.
            if (selections == null || selections.Count != 1)
            {
                return;
            }

            FileItemWrapper fileItemWrapper = null;
            SandboxItemWrapper sandboxItemWrapper = null;
            object selectedElement = selections.SelectedElements[0];

            if (selectedElement is SandboxItemWrapper)
            {
                sandboxItemWrapper = selectedElement as SandboxItemWrapper;
                // A sandbox entry whose handle is a DirectoryInfo is a folder on disk, so no
                // open-file item is offered for it.
                if (sandboxItemWrapper.Handle is System.IO.DirectoryInfo)
                {
                    return;
                }
                fileItemWrapper = SandboxItemWrapperConverter.GetFileItemWraper(selectedElement as SandboxItemWrapper);
            }
            else if (selectedElement is FileItemWrapper)
            {
                fileItemWrapper = selectedElement as FileItemWrapper;
            }
            else if (selectedElement is SymbolicLinkItemWrapper)
            {
                fileItemWrapper = ((SymbolicLinkItemWrapper)selectedElement).ConvertToFileItemWrapper();
            }


            FileItemOpenLocalHandler cmdHandler = null;

            // The sandbox case is checked first: its handle's FullName, the absolute local path,
            // goes to the handler, while file and symbolic link items pass the wrapper itself.
            if (sandboxItemWrapper != null)
            {
                cmdHandler = new FileItemOpenLocalHandler(sandboxItemWrapper.Handle.FullName, selections.ParentView);
            }
            else if (fileItemWrapper != null)
            {
                cmdHandler = new FileItemOpenLocalHandler(fileItemWrapper, selections.ParentView);
            }
            else
            {
                // Reached when the element is none of the three wrapper types, or when the file
                // item or symbolic link branch leaves the wrapper null.
                return;
            }

            // The binding routes OpenLocalFile to this handler's callbacks and travels on the menu
            // item through CommandBindings, so the command resolves against the handler built for
            // this selection.
            CommandBinding cb = new CommandBinding(ShowFileCommands.OpenLocalFile, cmdHandler.CmdExecuted, cmdHandler.CmdCanExecute);

            ContributedMenuItem openLocalFileItem = new ContributedMenuItem
            {
                Command = ShowFileCommands.OpenLocalFile,
                Header = ScmUILibraryCommonMessages.OpenLocalFile,
                CommandBindings = { cb },
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 6
            };
            AutomationProperties.SetAutomationId(openLocalFileItem, "RtcNet_OpenLocalFileMenu");
            result.Add(openLocalFileItem);                
        }
    }
}
