/*
 * Extends the compare-editor command handler so that the chosen change opens in an external
 * compare tool. The two constructors differ only in whether an item entry or a review entry is
 * given, and both set boldFace from the UseExternalEditor option. CreateOperation validates the
 * input and builds an OpenInExternalCompareToolOperation. Returning null creates no operation.
 */
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.handler
{
    class OpenInExternalCompareToolCommandHandler : OpenInCompareEditorCommandHandler
    {
        public OpenInExternalCompareToolCommandHandler(DependencyObject parentControl, RoutedUICommand command,
            ChangeSummaryViewModel model, data.ChangeSummaryItemEntry ceItemEntry, string repositoryUri)
            : base(parentControl, command, model, ceItemEntry, repositoryUri)
        {
            this.boldFace = OpenCompareEditor.Options.UseExternalEditor;
        }

        public OpenInExternalCompareToolCommandHandler(DependencyObject parentControl, RoutedUICommand command,
            ChangeSummaryViewModel model, data.ChangeSummaryReviewEntry reviewEntry, string repositoryUri)
            : base(parentControl, command, model, reviewEntry, repositoryUri)
        {
            this.boldFace = OpenCompareEditor.Options.UseExternalEditor;
        }

        public override string ActionTitle
        {
            // The title and the error text come from resources separate from the base handler's.
            get { return ChangeSummaryViewResources.OpenInExternalCompareTool_Title; }
        }

        protected override string ErrorMessage
        {
            get { return ChangeSummaryViewResources.OpenInExternalCompareTool_Failed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            switch (inputType)
            {
                case CompareEditorInputType.ChangeSummaryItemEntry:

                    // Uses the base class's inputType and ValidateInput. The trace text names the
                    // base handler.
                    if (!ValidateInput())
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                                "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on item entry - invalid input");
                        return null;
                    }

                    // An item that is not comparable never gets an operation. At most, an
                    // informational dialog is shown first.
                    if (!changeSummaryItemEntry.IsComparable)
                    {
                        // The dialog appears only while this preference is on. Its
                        // do-not-ask-again checkbox is tied to the named preference key in the
                        // repository preferences file.
                        if (scm.common.preferences.ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges)
                        {
                            foundation.ui.dialogs.preferences.DoNotAskAgainCheckbox dialogCheckBox;

                            dialogCheckBox = new foundation.ui.dialogs.preferences.DoNotAskAgainCheckbox(
                                "changesummary.prefs",
                                ChangeSummaryViewResources.DoNotAskAgain,
                                scm.common.preferences.ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                "changesummary.no_details_pane_prompt_on_incomplete_changes",
                                string.Empty);

                            foundation.ui.MessageDetails messageDetails =
                                    new foundation.ui.MessageDetails(
                                        ChangeSummaryViewResources.IncompleteAggregateDialog,
                                        foundation.core.MessageId.CRRTC8542W,
                                        ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction,
                                        ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);


                            foundation.ui.dialogs.BasicMessageDialogWithDetails dialog =
                                new foundation.ui.dialogs.BasicMessageDialogWithDetails(parent,
                                ChangeSummaryViewResources.IncompleteAggregateDialog_Title, messageDetails,
                                System.Drawing.SystemIcons.Information, foundation.ui.dialogs.BasicMessageDialog.OK, MessageBoxResult.OK);

                            dialog.SetDialogContent(dialogCheckBox.CreateDialogContent());
                            // Shown modally, so CreateOperation waits for the dialog to close
                            // before returning null.
                            foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
                        }

                        return null;
                    }

                    // The operation gets the parent control's dispatcher, which
                    // GetFileVersionablePath passes to the repository connection check.
                    return new OpenInExternalCompareToolOperation(parent.Dispatcher, changeSummaryItemEntry, model,
                        repositoryUri);

                case CompareEditorInputType.ChangeSummaryReviewEntry:

                    if (!ValidateInput())
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                                "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on review entry - invalid input");
                        return null;
                    }

                    // Review entries need no comparability check and go straight to the operation.
                    return new OpenInExternalCompareToolOperation(parent.Dispatcher, reviewItemEntry,
                        model, repositoryUri);
                // Any other input type yields no operation.
                default:
                    return null;
            }
        }
    }

}
