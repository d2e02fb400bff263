using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// gets/sets user's preferences
    /// </summary>
    public class PreferencesUtil
    {
        // ignore precaution escape store name
        private const string IGNORE_STORE_NAME = "IgnoreAndRemove";

        /// <summary>
        /// Aborts operation if there are pending changes, 
        /// requesting a confirmation from the used unless suppressed.
        /// Returns true if there are no pending changes or
        /// if the user has chosen to continue the operation.
        /// </summary>
        /// <returns>true if there are no pending changes OR if the user has confirmed the operation, false otherwise</returns>
        public static bool ConfirmPendingChanges(IList<string> paths)
        {
            // check if "Do not show again" is selected
            DoNotAskAgainCheckbox createDoNotAskAgainCheckbox = new DoNotAskAgainCheckbox(IGNORE_STORE_NAME, SCMUILibraryResources.DONT_SHOW_AGAIN);
            // Once the user has ticked "do not show again", this returns true without even
            // checking for pending changes.
            if (createDoNotAskAgainCheckbox.DoNotShowAgain())
            {
                return true;
            }

            // With no pending changes, no dialog is shown and the method returns true.
            if (FilesystemUtil.HasPendingChanges(paths))
            {
                //display the warning and options to user
                BasicMessageDialog basicMessageDlg = new BasicMessageDialog(null,
                    SCMUILibraryResources.IGNORE_AND_REMOVE,
                    SCMUILibraryResources.IGNORE_AND_REMOVE_MESSAGE,
                    System.Drawing.SystemIcons.Question,
                    BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel);
                // The checkbox state is stored under the IgnoreAndRemove name, so it is shared by
                // every caller of this method.
                basicMessageDlg.SetDialogContent(createDoNotAskAgainCheckbox.CreateDialogContent());

                WPFUtil.ShowModalDialog(basicMessageDlg);

                // dialog is cancelled by user
                if (basicMessageDlg.Result != MessageBoxResult.OK)
                {
                    // Cancel is the default result, so closing the dialog any other way also
                    // aborts the operation.
                    return false;
                }
            }

            return true;
        }
    }
}
