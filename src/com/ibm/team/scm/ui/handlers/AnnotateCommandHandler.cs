/*
 * Command-binding callbacks that start annotation of one file and pass a file history handler into
 * the annotate call. CmdCanExecute enables the command only for regular files. CmdExecuted uses
 * the history view as the parent control when none was supplied.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.util;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// An old style command handler to annotate a file.
    /// </summary>
    internal class AnnotateCommandHandler
    {
        private readonly FileItemWrapper fileItemWrapper;
        private readonly ITeamRepository repository;
        private readonly bool isRemoteFile;
        private string filePath;
        private DependencyObject parentControl;
        private const int NUMBER_OF_PRINT_COLUMNS = 7;
        private bool isRegularFile;

        public AnnotateCommandHandler(DependencyObject parentControl, FileItemWrapper fileItemWrapper,
            ITeamRepository repository, bool isRemoteFile, bool isRegularFile)
        {
            this.fileItemWrapper = fileItemWrapper;
            this.repository = repository;
            this.isRemoteFile = isRemoteFile;
            this.parentControl = parentControl;
            this.isRegularFile = isRegularFile;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IHistoryViewPackage historyView = JazzSccProvider.Instance;

            // The fallback is stored in the field, so later executions keep using the history
            // view.
            if (parentControl == null)
            {
                parentControl = historyView.GetHistoryView();
            }

            // A new FileHistoryHandler for the same wrapper is built on every execution and handed
            // to BeginAnnotate together with the remote flag.
            CommandHandler historyHandler = new FileHistoryHandler(JazzSccProvider.Instance,
                fileItemWrapper, true);
            AnnotationUtils.Instance.BeginAnnotate(parentControl,
                fileItemWrapper,
                null,
                isRemoteFile,
                historyHandler);
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!isRegularFile)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }
    }
}
