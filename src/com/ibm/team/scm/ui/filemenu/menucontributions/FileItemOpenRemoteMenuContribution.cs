/*
 * Contributes an "open remote file" menu entry for a single selected file. A sandbox item is
 * converted to a file item wrapper, and it also decides whether the target counts as a plain
 * remote file. Any other element is used only if it is a FileItemWrapper. The resulting wrapper,
 * the parent view and that flag go to a FileItemOpenRemoteHandler, whose callbacks are bound to
 * the OpenRemoteFile command on the new menu item.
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
    class FileItemOpenRemoteMenuContribution : MenuContribution
    {
        public FileItemOpenRemoteMenuContribution()
            : base()
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {

            if (selection == null || selection.Count != 1)
            {
                return;
            }

            FileItemWrapper fileItemWrapper = null;
            object selectedElement = selection.SelectedElements[0];
            // Stays true for non-sandbox selections; only the sandbox branch can clear it.
            bool isRemoteFile = true;
            if (selectedElement is SandboxItemWrapper)
            {
                SandboxItemWrapper sandboxItemWrapper = selection.SelectedElements[0] as SandboxItemWrapper;
            
                if (sandboxItemWrapper.Handle is System.IO.DirectoryInfo)
                {
                    return;
                }

                fileItemWrapper = SandboxItemWrapperConverter.GetFileItemWraper(selection.SelectedElements[0] as SandboxItemWrapper);
                // For example, a sandbox symbolic link has IsSymLink true, so the flag becomes
                // false; a regular file that is not a link keeps it true.
                isRemoteFile = !sandboxItemWrapper.IsSymLink && sandboxItemWrapper.IsFile;
            }
            else
            {
                // The as cast yields null for any element that is not a FileItemWrapper, which the
                // check below turns into an early return.
                fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
            }            

            // Also catches a sandbox conversion that produced no file item wrapper.
            if (fileItemWrapper == null)
                return;

            FileItemOpenRemoteHandler cmdHandler = new FileItemOpenRemoteHandler(fileItemWrapper, selection.ParentView, isRemoteFile);

          
	        ContributedMenuItem openRemoteFileItem = new ContributedMenuItem 
            { 
                Command = ShowFileCommands.OpenRemoteFile, 
                Header = ScmUILibraryCommonMessages.OpenRemoteFile, 
                CommandBindings = { (new CommandBinding( ShowFileCommands.OpenRemoteFile, cmdHandler.CmdExecuted, cmdHandler.CmdCanExecute)) }, 
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 5,
            };
            AutomationProperties.SetAutomationId(openRemoteFileItem, "RtcNet_OpenRemoteFileMenu");
            result.Add(openRemoteFileItem);                
        }
    }
}
