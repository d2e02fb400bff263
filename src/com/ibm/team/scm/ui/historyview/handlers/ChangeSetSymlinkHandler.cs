/*
 * Shows a symbolic link's history by reusing the base file history handler and overriding only the
 * input it creates.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.foundation.ui.handlers;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui.historyview;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Command handler class for showing a symbolic link's history using the history viewer
    /// </summary>
    public class ChangeSetSymlinkHandler : FileHistoryHandler
    {
        public ChangeSetSymlinkHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileItemWrapper) : base(historyViewPackage, fileItemWrapper)
        {
        }

        /// <summary>
        /// Called by the base handler to build the history input; passing ChangeSetsFromFile.LINK
        /// is the only difference from the base behaviour.
        /// </summary>
        protected override ChangeSetsFromFile CreateInput(FileItemWrapper fileWrapper)
        {
            return new ChangeSetsFromFile(fileWrapper, ChangeSetsFromFile.LINK);
        }
    }
}
