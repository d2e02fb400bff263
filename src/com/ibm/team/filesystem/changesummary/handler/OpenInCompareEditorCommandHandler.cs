/*
 * Offers "open in compare editor" for a single change summary entry, which is either an item entry
 * or a review entry; the constructor used fixes inputType, and every later decision switches on
 * it. ValidateInput is the shared gate: it decides whether the contributed menu item is enabled
 * and bound, what EvaluateCanExecute reports, and whether CreateOperation builds an operation at
 * all. For an item entry that is not comparable, CreateOperation may show an informational prompt
 * and returns null instead of an operation. When a built operation fails, HandleOperationFailure
 * reports it through the compare utility using the operation's compare result.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;
using System.Drawing;


namespace com.ibm.team.filesystem.changesummary.handler
{
    /// <summary>
    /// OpenInCompareEdior for "Open in Compare Editor" when an item entry is hihglighted or the work-item node
    ///     is expanded and the file item under it is highlighted (i.e. selected).
    /// </summary>
    internal class OpenInCompareEditorCommandHandler : OperationCommandHandler
    {
        /// <summary>
        /// Kept so CreateOperation can hand its Dispatcher to the operation and use it as the owner
        /// of the incomplete-aggregate dialog.
        /// </summary>
        protected readonly DependencyObject parent;
        /// <summary>
        /// Kept because GetContributedMenuItem attaches this command to the menu item when the
        /// input is valid.
        /// </summary>
        private readonly RoutedUICommand command;
        /// <summary>
        /// Set only by the item-entry constructor; with a review entry it stays null.
        /// </summary>
        protected readonly ChangeSummaryItemEntry changeSummaryItemEntry;
        /// <summary>
        /// The item-entry constructor chains with a null review entry, so this is null whenever
        /// inputType is ChangeSummaryItemEntry.
        /// </summary>
        protected readonly ChangeSummaryReviewEntry reviewItemEntry;

        protected readonly String repositoryUri;

        /// <summary>
        /// Decides which of the two entry fields ValidateInput and CreateOperation read.
        /// </summary>
        protected readonly CompareEditorInputType inputType;

        protected readonly ChangeSummaryViewModel model;

        /// <summary>
        /// Read by GetContributedMenuItem to make the entry bold; the option is sampled once at
        /// construction, so a handler built earlier keeps its old value.
        /// </summary>
        protected bool boldFace;

        /// <summary>
        /// Chains to the review-entry constructor, which sets parent, command, model, URI and base
        /// state; the body then supplies the item entry.
        /// </summary>
        public OpenInCompareEditorCommandHandler(DependencyObject parentControl,
                                                 RoutedUICommand command,
                                                 ChangeSummaryViewModel model,
                                                 ChangeSummaryItemEntry ceItemEntry,
                                                 String repositoryUri)
            : this(parentControl, command, model, (ChangeSummaryReviewEntry)null, repositoryUri)
        {
            this.changeSummaryItemEntry = ceItemEntry;
            // Overrides the ChangeSummaryReviewEntry value the chained constructor has already
            // assigned.
            this.inputType = CompareEditorInputType.ChangeSummaryItemEntry;
            // Bold marks the internal compare editor as the default action; it is not bolded when
            // the external editor option is set.
            this.boldFace = (!com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor);
        }

        /// <summary>
        /// Does the shared setup for both input kinds; it is called directly for review entries.
        /// </summary>
        public OpenInCompareEditorCommandHandler(DependencyObject parentControl,
                                                 RoutedUICommand command,
                                                 ChangeSummaryViewModel model,
                                                 ChangeSummaryReviewEntry reviewEntry,
                                                 String repositoryUri)
            : base(parentControl, command)
        {
            this.parent = parentControl;
            this.command = command;
            this.model = model;
            this.reviewItemEntry = reviewEntry;

            this.repositoryUri = repositoryUri;
            this.inputType = CompareEditorInputType.ChangeSummaryReviewEntry;
            this.boldFace = (!com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor);
        }

        public override string ActionTitle
        {
            get
            {
                return ChangeSummaryViewResources.OpenInCompareEditor_Title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSummaryViewResources.OpenInCompareEditor_Failed;
            }
        }

        /// <summary>
        /// Each path that cannot build an operation returns null, so nothing is run for invalid or
        /// non-comparable input.
        /// </summary>
        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            switch(this.inputType)
            {
                case CompareEditorInputType.ChangeSummaryItemEntry:
                    // Validation runs again at execution time because the menu state may have been
                    // computed earlier.
                    if (!ValidateInput())
                    {
                        RTC.NET.diagnostic.RTCTrace.Msg(
                            TraceLevel.Warning,
                            "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on item entry - invalid input");
                        return null;
                    }

                    // Business rule 1: Cannot diff a folder or baseline aggregate w/o details pane enabled
                    if (!changeSummaryItemEntry.IsComparable )
                    {
                        //STOP possibly if the details pane is not enabled

                        ScmPreferences scmPrefs = ScmPreferences.Instance;
                        // When this preference is off, a non-comparable entry is silently ignored
                        // with no dialog.
                        if (scmPrefs.DetailsPanePromptOnIncompleteChanges)
                        {
                            // The checkbox stores the no-prompt choice under the changesummary
                            // preference key, which is what can later clear
                            // DetailsPanePromptOnIncompleteChanges.
                            DoNotAskAgainCheckbox checkbox =
                                new DoNotAskAgainCheckbox(
                                    "changesummary.prefs",
                                    ChangeSummaryViewResources.DoNotAskAgain,
                                    ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                    "changesummary.no_details_pane_prompt_on_incomplete_changes",
                                    String.Empty);


                            // Combines the dialog text with its message ID, the user-action text
                            // and the explanation shown under details.
                            MessageDetails m = new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog,
                                                                  MessageId.CRRTC8542W, ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction,
                                                                  ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                            BasicMessageDialogWithDetails b = new BasicMessageDialogWithDetails(
                                                                  parent, ChangeSummaryViewResources.IncompleteAggregateDialog_Title, m, SystemIcons.Information,
                                                                  BasicMessageDialog.OK, MessageBoxResult.OK);
                            // The checkbox content is placed in the dialog before it is shown, so
                            // it is part of what the user sees.
                            b.SetDialogContent(checkbox.CreateDialogContent());
                            // The dialog offers only OK and its result is not read.
                            WPFUtil.ShowModalDialog(b);
                        }
                        // Returns null whether or not the prompt was shown, so no operation runs
                        // for a non-comparable entry.
                        return null;
                    }
                    else
                    {
                        // Unlike the review-entry case, no external-editor option is passed to the
                        // operation here.
                        return new OpenInCompareEditorOperation(parent.Dispatcher,
                                                                changeSummaryItemEntry,
                                                                model, repositoryUri);
                    }

                case CompareEditorInputType.ChangeSummaryReviewEntry:
                    if (!ValidateInput())
                    {
                        RTC.NET.diagnostic.RTCTrace.Msg(
                            TraceLevel.Warning,
                            "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on review entry - invalid input");
                        return null;
                    }
                    // The external-editor option is read at the moment the operation is built, not
                    // taken from the value sampled for boldFace.
                    return new OpenInCompareEditorOperation(parent.Dispatcher, reviewItemEntry,
                                                            model, repositoryUri,
                                                            com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor);

                default:
                    // Both constructors set inputType to one of the two handled values, so this
                    // branch is not reached.
                    return null; // We won't get here
            }
        }

        /// <summary>
        /// Any failure of this operation type is reported with the operation's compare result, and
        /// true is returned so the base class does not also show its error.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            // Operations of other types fall back to the base class failure handling.
            OpenInCompareEditorOperation openInCE = operation as OpenInCompareEditorOperation;
            if (openInCE == null) {
                return base.HandleOperationFailure(operation);
            }
            // The operation's compareResult carries the failure detail handed to the compare
            // utility.
            com.ibm.team.filesystem.ui.util.CompareUtility.HandleExternalCompareFailure(openInCE.compareResult);
            return true;
        }
        /// <summary>
        /// Builds an OPEN-group menu entry with relevance 0 titled by ActionTitle; the command and
        /// its binding are added only when ValidateInput passes.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem contributedMenuItem = new ContributedMenuItem() {
                Header = this.ActionTitle,
                Icon = null,
                CommandParameter = null,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 0,
            };

            // The binding and command are attached only for valid input; invalid input gives a
            // disabled entry that has no command.
            if (ValidateInput())
            {
                // Binding comes from the base handler and links the command to CreateOperation for
                // this entry.
                contributedMenuItem.CommandBindings.Add(Binding);
                contributedMenuItem.Command = this.command;
                contributedMenuItem.IsEnabled = true;
            }
            else
            {
                contributedMenuItem.IsEnabled = false;
            }

            if (boldFace)
            {
                contributedMenuItem.FontWeight = FontWeights.Bold;
            }

            return contributedMenuItem;
        }

        /// <summary>
        /// Uses the same check as GetContributedMenuItem, so the command's executable state matches
        /// the menu item's enabled flag.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return this.ValidateInput();
        }

        /// <summary>
        /// Each rejection also writes a warning trace. For example, a review entry whose
        /// VersionableHandle.ItemType equals the folder type returns false, and so does any entry
        /// when repositoryUri is an empty string.
        /// </summary>
        protected bool ValidateInput()
        {
            if (this.inputType == CompareEditorInputType.ChangeSummaryItemEntry)
            {
                // Both input kinds reject folders, missing handles, an item type that is null, and
                // an empty repository URI.
                if (this.changeSummaryItemEntry == null || this.changeSummaryItemEntry.ItemHandle == null ||
                    String.IsNullOrEmpty(this.repositoryUri) ||
                    this.changeSummaryItemEntry.ItemHandle.ItemType == null ||
                    this.changeSummaryItemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                {
                    RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning,
                            "OpenInCompareEditorCommandHandler.ValidateInput(): Action disabled - possibly invalid type");
                    return false;
                }
            }
            else if (this.inputType == CompareEditorInputType.ChangeSummaryReviewEntry)
            {
                // Checks the review entry's VersionableHandle, whereas the item-entry branch
                // checks ItemHandle.
                if (this.reviewItemEntry == null || this.reviewItemEntry.VersionableHandle == null ||
                    String.IsNullOrEmpty(this.repositoryUri) ||
                    this.reviewItemEntry.VersionableHandle.ItemType == null ||
                    this.reviewItemEntry.VersionableHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                {
                    RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning,
                            "OpenInCompareEditorCommandHandler.ValidateInput(): Action disabled - possibly invalid type");
                    return false;
                }
            }

            // An input type that matches neither branch passes validation.
            return true;
        }
    }
}
