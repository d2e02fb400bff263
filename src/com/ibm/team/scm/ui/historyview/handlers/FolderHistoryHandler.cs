using System.Windows;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Handler to show the history of a Folder
    /// </summary>
    public class FolderHistoryHandler : FileHistoryHandler
    {
        private static FileItemWrapper ConvertToFileItemWrapper(FolderWrapper folderWrapper)
        {
            // A folder is wrapped as a file item so the file history machinery can be reused; the
            // two trailing values are left empty.
            return new FileItemWrapper(folderWrapper.ComponentWrapper, folderWrapper.FolderId, folderWrapper.FolderItem.Name, null, null);
		}
        
        /// <summary>
        /// Construcstor for FolderHistoryHandler
        /// </summary>
        /// <param name="historyViewPackage">History view handle against which to register this operation</param>
        /// <param name="folderWrapper">input folder wrapper</param>
        public FolderHistoryHandler(IHistoryViewPackage historyViewPackage, FolderWrapper folderWrapper)
            : this(historyViewPackage, ConvertToFileItemWrapper(folderWrapper))
        {
        }

        /// <summary>
        /// Construcstor for FolderHistoryHandler
        /// </summary>
        /// <param name="historyViewPackage">History view handle against which to register this operation</param>
        /// <param name="folderWrapper">folder wrapper</param>
        public FolderHistoryHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper folderWrapper)
        : base(historyViewPackage, folderWrapper)
        {
        }

        /// <summary>
        /// Action title for operation
        /// </summary>
        public override string ActionTitle
        {
            get
            {
                return ScmUIHistoryViewResources.FileHistoryBinding_error_title;
            }
        }

        /// <summary>
        /// error message which appears in case of exception while performing the operation
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.FolderHistoryBinding_error_message;
            }
        }

        /// <summary>
        /// Create input for history view
        /// </summary>
        /// <param name="fileWrapper">folder wrapper</param>
        /// <returns>input for history view</returns>
        protected override ChangeSetsFromFile CreateInput(FileItemWrapper fileWrapper)
        {
            // The FOLDER flag makes the input list changes under a folder instead of to a single
            // file.
            return new ChangeSetsFromFile(fileWrapper, ChangeSetsFromFile.FOLDER);
        }
    }
}
