/*
 * Three command handlers that act on change sets given at construction rather than on a selection.
 * The reverse and edit-comment handlers collect each change set's ChangeSetId and pass the ids,
 * with the repository URL, to their operation. Edit-comment first asks the user for the new
 * comment text. The copy handler puts a change set's web URI on the clipboard.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Reverses change sets of a repository (a new change set undoes each of them).</summary>
    public class ReverseChangeSetHandler : OperationCommandHandler
    {
        private readonly string repositoryURL;
        private readonly ChangeSetWrapper[] changeSets;

        public ReverseChangeSetHandler(DependencyObject parent, string repositoryURL, ChangeSetWrapper[] changeSets)
            : base(parent, VisualStudioPendingChangesCommands.ReverseChangeSets)
        {
            this.repositoryURL = repositoryURL;
            this.changeSets = changeSets;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // A null or empty set produces no operation.
            if (changeSets == null || changeSets.Length == 0)
            {
                return null;
            }
            // Ids are collected in the given order, and duplicates are kept.
            List<string> ids = new List<string>();
            foreach (ChangeSetWrapper changeSet in changeSets)
            {
                ids.Add(changeSet.ChangeSetId);
            }
            return new ReverseChangeSetOperation(repositoryURL, ids.ToArray());
        }
    }

    /// <summary>Sets the comment of change sets to the one the user enters (the first one's comment is offered).</summary>
    public class EditChangeSetCommentHandler : OperationCommandHandler
    {
        private readonly string repositoryURL;
        private readonly List<ChangeSetWrapper> changeSets;

        public EditChangeSetCommentHandler(DependencyObject parent, string repositoryURL, List<ChangeSetWrapper> changeSets)
            : base(parent, VisualStudioPendingChangesCommands.EditChangeSetComment)
        {
            this.repositoryURL = repositoryURL;
            this.changeSets = changeSets;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.EditCommentTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.EditCommentFailed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (changeSets == null || changeSets.Count == 0)
            {
                return null;
            }
            // Only the first change set's comment is offered, even when several are edited. A null
            // comment is shown as empty text.
            InputDialog dialog = new InputDialog(ParentControl, ActionTitle, FilesystemUIResources.EditCommentMessage, changeSets[0].ChangeSetComment ?? string.Empty);
            dialog.EnableMultiline();
            // An empty result is accepted, so comments can be cleared. Only a dialog that is not
            // confirmed, or a null result, cancels.
            if (WPFUtil.ShowModalDialog(dialog) != true || dialog.Result == null)
            {
                return null;
            }
            List<string> ids = new List<string>();
            foreach (ChangeSetWrapper changeSet in changeSets)
            {
                ids.Add(changeSet.ChangeSetId);
            }
            // Every change set receives the same comment.
            return new EditChangeSetCommentOperation(repositoryURL, ids.ToArray(), dialog.Result);
        }
    }

    /// <summary>Copies the web address of a change set to the clipboard.</summary>
    public class CopyUrlTextChangeSetCommandHandler : CommandHandler
    {
        private readonly ChangeSetWrapper changeSet;

        public CopyUrlTextChangeSetCommandHandler(DependencyObject parent, ChangeSetWrapper changeSet)
            : base(parent, VisualStudioPendingChangesCommands.Command_CopyURL)
        {
            this.changeSet = changeSet;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // A missing change set, or an empty web URI, leaves the clipboard untouched.
            string uri = changeSet == null ? null : changeSet.GetWebURI();
            if (!string.IsNullOrEmpty(uri))
            {
                Clipboard.SetText(uri);
            }
        }
    }
}
