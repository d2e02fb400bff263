/*
 * Adds an "assign comment" action to team advisor advice raised for deliver and check-in
 * operations that ask for a change set comment. StartListening subscribes NewActionAdvises to the
 * mediator's event. For each advice, InterestedAdvise checks the advice XML, and on a match
 * AddComment is offered as a callback. When the user picks that action, AddComment reads the
 * repository and change set ids from the same XML and asks for a comment in a modal dialog. It
 * then hands the work to an OperationRunner, which calls ExecuteAddComment to send the comment and
 * FinishAddComment to report any exception.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using System.Collections.Generic;
using System;
using System.Windows.Threading;
using System.Windows;

namespace com.ibm.team.filesystem.ui.handlers
{
   public class AdviseActionsEventHandler
   {
      /// <summary>
      /// XML tag names read from the advice data; TRUE is compared case-insensitively with the
      /// value of the WANTS_CS_COMMENT tag.
      /// </summary>
      private const String WANTS_CS_COMMENT = "fWantsComment";
      private const String REPOSITORY_UUID_KEY = "fRepositoryUuid";
      private const String CHANGEST_UUID_KEY = "fChangeSet";

      private const String TRUE = "true";

      /// <summary>
      /// Each call adds another handler to the event, so calling this twice would offer the action
      /// twice for each advice.
      /// </summary>
      public static void StartListening()
      {
         com.ibm.team.process.ui.teamadvisor.events.TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += new EventHandler<com.ibm.team.process.ui.teamadvisor.events.AdviseActionEventArgs>(NewActionAdvises);
      }

      private static void NewActionAdvises(object sender,
                                           com.ibm.team.process.ui.teamadvisor.events.AdviseActionEventArgs e)
      {
         // Need to be interested in the stuff
         if (InterestedAdvise(e.Data))
         {
            // Only registers the callback; AddComment runs later, and only if the user chooses
            // this action.
            e.ActionInfo.Add(
               new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssignComment,
                                                    new AdviseAction(AddComment)));
         }
      }

      /// <summary>
      /// True only for the three deliver and check-in advise types, and only when the wants-comment
      /// tag holds "true" in any letter case. For example, "TRUE" passes, while "yes" or a missing
      /// tag fails.
      /// </summary>
      private static Boolean InterestedAdvise(String xmlData)
      {
         AdviseType adviseType = RSFParser.GetAdviseType(xmlData);
         return (adviseType == AdviseType.DeliverPreCheckin || adviseType == AdviseType.DeliverPreDeliver
                || adviseType == AdviseType.CheckInOperation) 
               && TRUE.Equals(RSFParser.GetValueByTag(xmlData, 
                                                      WANTS_CS_COMMENT),
                              StringComparison.InvariantCultureIgnoreCase);
      }

      private static void AddComment(String repoURI,
                                     String xmlData)
      {
         // Reads only the change set and repository tags; the change set value is a handle, so
         // GetUUIDFromHandle reduces it to the bare UUID.
         IDictionary<String, String> actionData = GetActionData(xmlData);
         String repositoryUUID;
         // TryGetValue leaves the out variable null when a tag is absent, which the check below
         // turns into an early return.
         actionData.TryGetValue(REPOSITORY_UUID_KEY, out repositoryUUID);
         String changesetUUID;
         actionData.TryGetValue(CHANGEST_UUID_KEY, out changesetUUID);
         changesetUUID = RSFParser.GetUUIDFromHandle(changesetUUID);

         // Without both ids nothing can be addressed, so no dialog is shown.
         if (String.IsNullOrEmpty(repositoryUUID) || String.IsNullOrEmpty(changesetUUID))
         {
            return;
         }

         InputDialog dialog = new InputDialog(null, FilesystemUIResources.EditCommentTitle,
                                              FilesystemUIResources.EditCommentMessage,
                                              FilesystemUIResources.EnterComment);
         dialog.EnableMultiline();
         WPFUtil.ShowModalDialog(dialog);

         String shortComment = null;
         if (dialog.Result != null)
         {
            shortComment = dialog.Result;
         }

         // A null or empty comment ends the action here, without any server call.
         if (String.IsNullOrEmpty(shortComment))
         {
            return;
         }

         AddCommentArgs addCommentArgs = new AddCommentArgs(changesetUUID, repositoryUUID, shortComment);
         // The progress viewer captures the dispatcher of the thread that is running AddComment.
         OperationRunner<AddCommentArgs, Object> runner = new OperationRunner<AddCommentArgs, Object>(
                                                               new VsStatusbarProgressViewer(
                                                                     Dispatcher.CurrentDispatcher,
                                                                     FilesystemUIResourceUtil.AssignComment));
         // ExecuteAddComment does the work, and FinishAddComment receives its outcome, including
         // any exception.
         runner.Run(ExecuteAddComment, addCommentArgs, FinishAddComment);
      }

      /// <summary>
      /// Looks up the repository by UUID. Only if it is found and logged in does it build the
      /// set-comment parameters from the repository URI, the change set id and the comment, and
      /// send them through the filesystem client. Returns null in every case, and a missing or
      /// logged-out repository ends silently. The finally block ends the monitor on every path,
      /// including the early return and exceptions.
      /// </summary>
      private static Object ExecuteAddComment(AddCommentArgs args,
                                              IProgressMonitor monitor)
      {
         monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.AssignComment, 75);

         try
         {
            TeamRepositoryDTO repoDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(args.RepositoryUUID,
                                                        new SubProgressMonitor(monitor, 20));
            if (repoDTO == null || !repoDTO.StateLoggedIn)
            {
               return null;
            }

            monitor.Worked(20);

            // now lets set the comment
            ParmsSetChangeSetComment parmsSetChangeSetComment = new ParmsSetChangeSetComment();
            parmsSetChangeSetComment.changeSet = new ParmsChangeSet();
            parmsSetChangeSetComment.changeSet.repositoryUrl = repoDTO.RepositoryURI;
            parmsSetChangeSetComment.changeSet.changeSetItemId = args.ChangesetID;
            parmsSetChangeSetComment.comment = args.ChangesetComment;

            FilesystemClient.DefaultInstance.SetChangeSetComment(parmsSetChangeSetComment,
                                                                 new SubProgressMonitor(monitor,
                                                                                        50));
         }
         finally
         {
            monitor.Done();
         }

         return null;
      }

      /// <summary>
      /// Reports only exceptions; success and cancellation pass without any message.
      /// </summary>
      private static void FinishAddComment(AddCommentArgs args,
                                           Object result,
                                           bool iscanceled,
                                           Exception exception)
      {
         if (exception != null)
         {
            ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResources.EditCommentTitle,
                                                      FilesystemUIResources.EditCommentFailed, exception);
         }
      }

      /// <summary>
      /// Returns tag-to-value pairs for the change set and repository keys, which AddComment then
      /// looks up.
      /// </summary>
      private static IDictionary<String, String> GetActionData(String xmlData)
      {
         String[] tags = { CHANGEST_UUID_KEY, REPOSITORY_UUID_KEY, };
         return RSFParser.GetValuesByTags(xmlData, tags);
      }

      /// <summary>
      /// Read-only carrier for the change set id, repository UUID and comment, passed from
      /// AddComment to ExecuteAddComment through the runner.
      /// </summary>
      private class AddCommentArgs
      {
         public AddCommentArgs(String csId, String repoUUID, String csComment)
         {
            ChangesetID = csId;
            RepositoryUUID = repoUUID;
            ChangesetComment = csComment;
         }

         public String ChangesetID { get; private set; }
         public String RepositoryUUID { get; private set; }
         public String ChangesetComment { get; private set; }
      }
   }
}
