/*
 * Starts tracking the stream selected in a tree view, capturing the selection when the handler is
 * built rather than when the command runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackStreamCommandHandler : CommandHandler
    {
        private TreeView parent;
        private StreamWorkingCopy stream;
        private ITeamRepository repository;
        private bool isCancellable = true;

        public TrackStreamCommandHandler(TreeView parentUI) : base(parentUI,
            SCMUILibraryCommands.TrackStream)
        {
            // The selected item must be a TreeItem; stream and repository are set only when its
            // handle is a StreamWorkingCopy, and otherwise stay null.
            parent = parentUI;
            TreeItem item = (TreeItem)parent.SelectedItem;
            Object ws = item.Handle;
            if (ws is StreamWorkingCopy)
            {
                stream = ws as StreamWorkingCopy;
                repository = stream.Repository;
            }
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.TRACK_STREAM_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The failure message is formatted with the stream's DTO name.
                return String.Format(
                    SCMUILibraryResources.TRACK_STREAM_FAILED_MESSAGE,
                    stream.DTO.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {

            // Passes the stream's own Repository and its DTO item ID, with true marking the target
            // as a stream.
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, stream.Repository, stream.DTO.ItemId, true);
        }
    }
}
