/*
 * A command handler that opens a file on the local disk, built either from a file item wrapper or
 * from a plain file name. Either route hands the work to OpenLocalFileUtility and then marks the
 * command as handled. The command is enabled only when the chosen source has the data the utility
 * needs.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

using com.ibm.team.scm.ui.events;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.exceptions;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.filemenu.handlers {
    public class FileItemOpenLocalHandler {
        private readonly FileItemWrapper fileItemWrapper;
        private readonly DependencyObject parent;
        private string fileName;

        public FileItemOpenLocalHandler(FileItemWrapper fileItemWrapper, DependencyObject parent) {
            this.fileItemWrapper = fileItemWrapper;
            this.parent = parent;
        }

        public FileItemOpenLocalHandler(string fileName, DependencyObject parent) {
            this.fileName = fileName;
            this.parent = parent;
        }

        public void CmdExecuted(Object sender, ExecutedRoutedEventArgs args) {
            OpenLocalFileUtility openLocalFileUtility;
            // The wrapper constructor leaves fileName null and the name constructor leaves the
            // wrapper null, so this check tells which constructor built the handler.
            if (fileItemWrapper != null) {
                openLocalFileUtility = new OpenLocalFileUtility(parent, fileItemWrapper);
            }
            else {
                openLocalFileUtility = new OpenLocalFileUtility(parent, fileName, false);
            }
            openLocalFileUtility.StartOpenLocalFileOperation();
            // Marking the routed command as handled stops it from bubbling on to other command
            // bindings further up the element tree.
            args.Handled = true;
        }

        public void CmdCanExecute(Object sender, CanExecuteRoutedEventArgs e) {
            // The command is enabled when a wrapper has a non-empty ContextId, or, for a
            // name-based handler, when a parent and a non-empty name both exist. For example, a
            // wrapper with an empty ContextId disables the command, because fileName is null on
            // that path.
            if ((fileItemWrapper != null && !string.IsNullOrEmpty(fileItemWrapper.ContextId)) ||
                 (parent !=null && !string.IsNullOrEmpty(fileName))) {
                e.CanExecute = true;
            }
            else {
                e.CanExecute = false;
            }
        }
    }
}
