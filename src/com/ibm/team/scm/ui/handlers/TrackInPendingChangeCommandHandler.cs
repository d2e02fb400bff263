/*
 * Starts tracking a workspace or stream in the pending changes view for the wrapper given at
 * construction. A workspace is tracked at once. A stream is tracked only if it has flow targets;
 * when the wrapper holds no stream object yet, it is first fetched from the server on an
 * OperationRunner under a progress viewer. A stream with no flow targets shows a warning instead
 * of being tracked.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackInPendingChangeCommandHandler : CommandHandler
    {
        private readonly WorkspaceWrapper wrapper;

        public TrackInPendingChangeCommandHandler(DependencyObject parent, RoutedUICommand command, WorkspaceWrapper workspaceWrapper) : base(parent, command)
        {
            wrapper = workspaceWrapper;
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.TrackInPendingChanges; }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The failure message is chosen by wrapper.IsStream and formatted with the
                // wrapper's name.
                String msg;
                if (wrapper.IsStream)
                {
                    msg = SCMUILibraryResources.TRACK_STREAM_FAILED_MESSAGE;
                }
                else
                {
                    msg = SCMUILibraryResources.TRACK_WORKSPACE_FAILED_MESSAGE;
                }
                return String.Format(msg, wrapper.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The repository is resolved from the wrapper's URL and captured by the fetch and
            // tracking calls below.
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            var senderAsDepObject = sender as DependencyObject;
            if (wrapper.IsStream)
            {
                Workspace stream = wrapper.Workspace;
                if (stream == null)
                {
                    IProgressViewer viewer =
                        ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(senderAsDepObject,
                            SCMUILibraryResources.GetFlowTargets);
                    OperationRunner<Object, object> runner = new OperationRunner<object, object>(viewer);
                    object nullObject = null;
                    // The fetch lambda assigns the captured local stream, so the completion
                    // callback sees the fetched value; a null DTO leaves it null, and
                    // StartTrackingStream then does nothing.
                    runner.Run(((nullObject1, monitor) =>
                    {
                        ScmClient client = ScmClient.DefaultInstance;
                        WorkspaceDTO dto = client.GetWorkspace(repository, wrapper.ItemId, monitor);
                        if (dto != null)
                        {
                            stream = dto.Workspace;
                        }
                        return null;
                    }), nullObject, ((o, o1, arg3, exception) => { StartTrackingStream(sender, repository, wrapper, stream); }));
                }
                StartTrackingStream(sender, repository, wrapper, stream);
            }
            else
            {
                // Workspaces skip the flow check and are tracked by the wrapper's item ID
                // directly.
                TrackStreamWorksapceUtil.StartTracking(sender, senderAsDepObject, repository, wrapper.ItemId, wrapper.IsStream);
            }


        }

        /// <summary>
        /// Tracks only a non-null stream with at least one flow; a null stream returns silently,
        /// and a null or empty Flows array shows a warning naming the wrapper and stops.
        /// </summary>
        private void StartTrackingStream(object sender, ITeamRepository repository, WorkspaceWrapper wrapper, Workspace stream)
        {
            if (stream == null) return;
            if (stream.Flows == null || stream.Flows.Length == 0)
            {

                String messageString = String.Format(
                        SCMUILibraryResources.ShowInPcError_MSG, wrapper.Name);
                MessageBox.Show(messageString, SCMUILibraryResources.ShowInPcStreamWithNoFlowTargetTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, repository, wrapper.ItemId, wrapper.IsStream);
        }

    }
}
