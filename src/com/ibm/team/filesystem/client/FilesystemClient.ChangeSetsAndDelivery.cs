/*
 * Wraps filesystem REST client calls that refresh a sandbox's local changes, create change sets
 * and set their comments, accept incoming change sets and baselines, deliver outgoing ones, and
 * suspend or resume change sets. Each operation gets an IFilesystemRestClient from
 * FSServiceInterfaceManager.DefaultInstance, fills a Parms request object and posts it. Most calls
 * look the client up by sandbox path, while the comment setters use the lookup without one.
 * Monitored methods start work with BeginWork, give two units to the client lookup and most of the
 * rest to the post, and call Done in finally. Convenience overloads supply default dilemma
 * handlers and hand off to private builders that turn sync-info records into one request entry per
 * change set or baseline.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using SysDiag = System.Diagnostics;
using CFS = com.ibm.team.filesystem.client;
using FSS = com.ibm.team.filesystem.service.rest;
using CFD = com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.service.rest;
using Core = com.ibm.team.foundation.core.operationrunner;



namespace com.ibm.team.filesystem.client
{
  public partial class FilesystemClient
  {
    public void RefreshResourcesInBackground(String copyFileArea, String[] paths)
    {
      // The refresh runs on a thread-pool thread and returns at once, so the caller gets no
      // result, no progress and no error.
      System.Threading.ThreadPool.QueueUserWorkItem((state) =>
      {
        try
        {
          // A null monitor is passed because no caller is waiting on this work.
          RefreshResources(copyFileArea, paths, null);
        }
        catch
        {
        }
      });
    }

    public void RefreshResource(String copyFileArea, String path, Core.IProgressMonitor monitor)
    {
      RefreshResource(copyFileArea, path, false, monitor);
    }

    public void RefreshResource(String copyFileArea, String path, bool openNamedEclipseProjects, Core.IProgressMonitor monitor)
    {
      // A null path leaves paths null, which RefreshResources treats as a refresh of the whole
      // sandbox rather than an empty list.
      String[] paths = null;
      if (path != null)
      {
        paths = new String[] { path };
      }
      RefreshResources(copyFileArea, paths, openNamedEclipseProjects, monitor);
    }

    public void RefreshResources(String copyFileArea, String[] paths, Core.IProgressMonitor monitor)
    {
      RefreshResources(copyFileArea, paths, false, monitor);
    }

    public void RefreshResources(String copyFileArea, String[] paths, bool openNamedEclipseProjects, Core.IProgressMonitor monitor)
    {
      // Ten units in all: two for the client lookup, two once the parameters are built, six for
      // the recompute post.
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refresh_resources, 10);
      try
      {
        // With a null sandbox path nothing is posted, and the monitor is still completed in
        // finally.
        if (copyFileArea != null)
        {
          FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new Core.SubProgressMonitor(monitor, 2));

          // Create the recompute command parameters
          ParmsRecomputeLocalChanges recomputeParams = new ParmsRecomputeLocalChanges();
          recomputeParams.sandboxPath = copyFileArea;
          if (paths != null)
          {
            // The output array keeps the input's length and order, so entry i always corresponds
            // to paths[i]; an empty input gives an empty array, not null.
            String[] recomputePaths = new String[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
              // A rooted path is converted against the sandbox root through GetRelativePath, while
              // a path that is not rooted is passed through unchanged on the assumption that it is
              // already relative.
              if (com.ibm.team.foundation.core.io.ResilientPath.IsPathRooted(paths[i]) == true)
              {
                recomputePaths[i] = GetRelativePath(paths[i], copyFileArea);
              }
              else
              {
                recomputePaths[i] = paths[i];
              }
            }
            recomputeParams.paths = recomputePaths;
          } // Else, the recompute command applies to the whole sandbox

          monitor.Worked(2);

          // Run the recompute command
          filesystemRestClient.postGetRecomputeLocalChanges(recomputeParams, new Core.SubProgressMonitor(monitor, 6));
        }
      }
      catch (com.ibm.team.repository.TeamRepositoryException ex)
      {
        // Only TeamRepositoryException is traced, as two warning lines, header then details; any
        // other exception passes through untraced.
        RTC.NET.diagnostic.RTCTrace.Msg(SysDiag.TraceLevel.Warning, "Exception occured while refreshing sandbox: \n");
        RTC.NET.diagnostic.RTCTrace.Msg(SysDiag.TraceLevel.Warning, ex.ToString());
        // A bare throw rethrows the same exception with its original stack trace, so callers see
        // the failure from the REST layer.
        throw;
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.CreateResultDTO CreateNewChangeSet(String copyFileArea, String repositoryURL, String workspaceItemId, String componentItemId, String changeSetComment, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_change_set, 10);
      try
      {
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new Core.SubProgressMonitor(monitor, 2));

        // Create the ChangeSet parameters
        ParmsCreateChangeSet changeSetParams = new ParmsCreateChangeSet();
        // The change set is created in the workspace named by repository URL and item id; the
        // sandbox path only selects which REST client is used.
        changeSetParams.workspace = new ParmsWorkspace();
        changeSetParams.workspace.repositoryUrl = repositoryURL;
        changeSetParams.workspace.workspaceItemId = workspaceItemId;
        changeSetParams.componentItemId = componentItemId;
        // The current flag is always set to true here; use CreateChangeSet with a filled
        // ParmsCreateChangeSet to control it.
        changeSetParams.current = true;
        // A null comment is passed on unchanged, which is what the overload without a comment
        // relies on.
        changeSetParams.comment = changeSetComment;

        // Run the post changeset command
        return filesystemRestClient.postCreateChangeSet(changeSetParams, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.CreateResultDTO CreateNewChangeSet(String copyFileArea, String repositoryURL, String workspaceItemId, String componentItemId, Core.IProgressMonitor monitor)
    {
      // Delegates with a null comment, so the change set is created without one.
      return CreateNewChangeSet(copyFileArea, repositoryURL, workspaceItemId, componentItemId, null, monitor);
    }

    public com.ibm.team.filesystem.rest.client.changeset.CreateResultDTO CreateChangeSet(String cfa, ParmsCreateChangeSet parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_change_set, 10);
      try
      {
        // The caller's parameters are posted as given, with nothing filled in or checked, on the
        // same two-plus-eight split of ten units.
        return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2)).postCreateChangeSet(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public void SetChangeSetComment(String repositoryURL, String changeSetItemId, String comment, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, 10);
      try
      {
        // The client is looked up without a sandbox path, since the change set is named only by
        // repository URL and item id.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new Core.SubProgressMonitor(monitor, 2));

        // Create the ChangeSet parameters
        ParmsSetChangeSetComment setChangeSetCommentParams = new ParmsSetChangeSetComment();
        ParmsChangeSet changeSetParams = new ParmsChangeSet();
        changeSetParams.repositoryUrl = repositoryURL;
        changeSetParams.changeSetItemId = changeSetItemId;
        setChangeSetCommentParams.changeSet = changeSetParams;
        setChangeSetCommentParams.comment = comment;

        // Run the post changeset command
        filesystemRestClient.postSetChangeSetComment(setChangeSetCommentParams, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public void SetChangeSetComment(ParmsSetChangeSetComment[] parms, Core.IProgressMonitor monitor)
    {
      try
      {
        // parms must not be null, since foreach over a null array throws before any post.
        foreach (ParmsSetChangeSetComment parm in parms)
        {
          // BeginWork runs inside the loop, so each item starts a fresh ten-unit task on the
          // monitor returned by the previous iteration's BeginWork.
          monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, 10);
          FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new Core.SubProgressMonitor(monitor, 2));

          filesystemRestClient.postSetChangeSetComment(parm, new Core.SubProgressMonitor(monitor, 8));
          // Worked(10) is reported on top of the two-plus-eight sub-monitors after each post.
          monitor.Worked(10);
          // Cancellation is checked only between items, so a post already under way finishes
          // before the loop can stop.
          Core.ProgressMonitorUtil.CheckCancel(monitor);
        }
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Posts one ready-made comment request, split two units for the lookup and eight for the post.
    /// </summary>
    public void SetChangeSetComment(ParmsSetChangeSetComment parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, 10);
      try
      {
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new Core.SubProgressMonitor(monitor, 2));
        filesystemRestClient.postSetChangeSetComment(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public void SetCurrentChangeSet(String cfa, ParmsSetCurrentChangeSet parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_set_current_change_set, 10);
      try
      {
        // The current change set is chosen entirely by the caller's parameters; this method only
        // adds the client lookup and progress.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));
        filesystemRestClient.postSetCurrentChangeSet(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO Deliver(String copyFileArea, ParmsDeliverWorkspace[] deliverWorkspaces, ParmsDeliverComponents[] deliverComponents, ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines, ParmsPendingChangesDilemmaHandler changeDilemmaHandler, ParmsDeliveryRequiresHistoryReorderingDilemmaHandler historyDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler)
    {
      try
      {
        // No monitor is taken, so both the client lookup and the post run with a null monitor.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null);

        // Create the ChangeSet parameters
        ParmsDeliver parms = new ParmsDeliver();
        parms.deliverWorkspaces = deliverWorkspaces;
        parms.deliverComponents = deliverComponents;
        parms.deliverChangeSetsOrBaselines = deliverChangeSetsOrBaselines;
        // Each optional handler is assigned only when supplied; a null argument leaves the field
        // at whatever a new ParmsDeliver holds.
        if (changeDilemmaHandler != null)
        {
          parms.pendingChangesDilemmaHandler = changeDilemmaHandler;
        }
        if (outOfSyncDilemmaHandler != null)
        {
          parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
        }
        if (historyDilemmaHandler != null)
        {
          parms.deliveryRequiresHistoryReorderingDilemmaHandler = historyDilemmaHandler;
        }

        // Unlike the other handlers, the sandbox update handler always gets a value: a null
        // argument falls back to a new UpdateSandboxDilemma's Instruction.
        parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler ?? new CFD.UpdateSandboxDilemma().Instruction;

        // Run the post ws command
        return filesystemRestClient.postDeliver(parms, null);
      }
      catch (com.ibm.team.repository.TeamRepositoryException ex)
      {
        // A TeamRepositoryException is traced as two warning lines and rethrown unchanged; other
        // exceptions are not traced.
        RTC.NET.diagnostic.RTCTrace.Msg(SysDiag.TraceLevel.Warning, "Exception occured while trying to deliver: \n");
        RTC.NET.diagnostic.RTCTrace.Msg(SysDiag.TraceLevel.Warning, ex.ToString());
        throw;
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.WorkspaceUpdateResultDTO AcceptFiles(String sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos, ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler, ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncInstructionsDilemmaHandler, ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler, Core.IProgressMonitor monitor)
    {
      ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
      // All four handlers are copied as given, nulls included, with no defaults filled in.
      parms.workspaceUpdateDilemmaHandler = workspaceUpdateDilemmaHandler;
      parms.pendingChangesDilemmaHandler = pendingChangesDilemmaHandler;
      parms.outOfSyncInstructions = outOfSyncInstructionsDilemmaHandler;
      parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler;
      return AcceptFiles(sandbox, syncInfos, baselineInfos, parms, monitor);
    }

    public com.ibm.team.filesystem.rest.client.changeset.WorkspaceUpdateResultDTO AcceptFiles(String sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos, Core.IProgressMonitor monitor)
    {
      ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
      // Defaults: an empty workspace update handler plus the Instruction of a new pending-changes,
      // out-of-sync and sandbox update dilemma.
      parms.workspaceUpdateDilemmaHandler = new ParmsWorkspaceUpdateDilemmaHandler();
      parms.pendingChangesDilemmaHandler = new CFD.PendingChangesDilemma().Instruction;
      parms.outOfSyncInstructions = new CFD.OutOfSyncDilemma().Instruction;
      parms.sandboxUpdateDilemmaHandler = new CFD.UpdateSandboxDilemma().Instruction;
      return AcceptFiles(sandbox, syncInfos, baselineInfos, parms, monitor);
    }

    private com.ibm.team.filesystem.rest.client.changeset.WorkspaceUpdateResultDTO AcceptFiles(String sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos, ParmsWorkspaceUpdate parms, Core.IProgressMonitor monitor)
    {
      try
      {
        // Twelve units are started: two for the lookup, two after the requests are built and five
        // for WorkspaceUpdate, so Done in finally completes the last three.
        monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_accept, /* work= */12);
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new Core.SubProgressMonitor(monitor, 2));

        // Create the WorkspaceAcceptDetailed parameters
        List<ParmsWorkspaceAcceptDetailed> changeSets = new List<ParmsWorkspaceAcceptDetailed>();
        // syncInfos must not be null, because the loop reads it unguarded, while baselineInfos may
        // be null and then adds no baselines.
        foreach (IncomingFileSyncInformation syncInfo in syncInfos)
        {
          ParmsWorkspaceAcceptDetailed acceptChangeSet = new ParmsWorkspaceAcceptDetailed();
          acceptChangeSet.workspace = new ParmsWorkspace();
          // The request's workspace is filled from the sync info's source fields and its
          // sourceWorkspace from the target fields.
          acceptChangeSet.workspace.repositoryUrl = syncInfo.sourceRepositoryURI;
          acceptChangeSet.workspace.workspaceItemId = syncInfo.sourceWorkspaceId;
          acceptChangeSet.sourceWorkspace = new ParmsWorkspace();
          acceptChangeSet.sourceWorkspace.repositoryUrl = syncInfo.targetRepositoryURI;
          acceptChangeSet.sourceWorkspace.workspaceItemId = syncInfo.targetWorkspaceId;
          // Each sync info becomes its own entry with a single change set id, so two records for
          // the same workspaces still produce two entries.
          acceptChangeSet.changeSetItemIds = new String[] { syncInfo.sourceChangesetId };
          changeSets.Add(acceptChangeSet);
        }
        List<ParmsWorkspaceAcceptDetailed> baselines = new List<ParmsWorkspaceAcceptDetailed>();
        // A null baselineInfos is skipped, leaving the baseline list empty.
        if (baselineInfos != null)
        {
          foreach (BaselineSyncInformation baselineInfo in baselineInfos)
          {
            ParmsWorkspaceAcceptDetailed acceptBaseline = new ParmsWorkspaceAcceptDetailed();
            acceptBaseline.workspace = new ParmsWorkspace();
            acceptBaseline.workspace.repositoryUrl = baselineInfo.sourceRepositoryURI;
            acceptBaseline.workspace.workspaceItemId = baselineInfo.sourceWorkspaceId;
            acceptBaseline.sourceWorkspace = new ParmsWorkspace();
            acceptBaseline.sourceWorkspace.repositoryUrl = baselineInfo.targetRepositoryURI;
            acceptBaseline.sourceWorkspace.workspaceItemId = baselineInfo.targetWorkspaceId;
            // Each baseline entry carries one baseline id and no change set ids, with the same
            // source-to-workspace, target-to-sourceWorkspace mapping.
            acceptBaseline.baselineItemIds = new String[] { baselineInfo.baselineItemId };
            baselines.Add(acceptBaseline);
          }
        }

        // For batching, use the workspaceAcceptDetailed parameter
        parms.workspaceAccept = null;
        {
          // Need to batch the change sets and baselines together
          List<ParmsWorkspaceAcceptDetailed> workspaceAccepts = new List<ParmsWorkspaceAcceptDetailed>();
          // Change sets are added before baselines; with two sync infos and one baseline the array
          // holds three entries, change sets at 0 and 1 and the baseline at 2.
          workspaceAccepts.AddRange(changeSets);
          workspaceAccepts.AddRange(baselines);
          parms.workspaceAcceptDetailed = workspaceAccepts.ToArray();
        }
        // The update is really performed, not just evaluated.
        parms.evaluateRequestOnly = false;

        monitor.Worked(2);

        // Run the post ws command
        return WorkspaceUpdate(parms, new Core.SubProgressMonitor(monitor, 5));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO DeliverFiles(String cfa, OutgoingFileSyncInformation[] syncInfos, Core.IProgressMonitor monitor)
    {
      // Twelve units: two for the lookup and eight for the post, plus one more in finally, make
      // eleven; Done completes the rest.
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, /* work= */12);
      try
      {
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));

        // Create the deliver parameters
        ParmsDeliver parms = new ParmsDeliver();
        // Defaults: the shared DeliverDilemma instance, the Instruction of a new pending-changes,
        // out-of-sync and sandbox update dilemma, and a history-reordering handler.
        parms.deliverDilemmaHandler = CFD.DeliverDilemma.DefaultInstance;
        parms.pendingChangesDilemmaHandler = new CFD.PendingChangesDilemma().Instruction;
        parms.outOfSyncInstructions = new CFD.OutOfSyncDilemma().Instruction;
        parms.sandboxUpdateDilemmaHandler = new CFD.UpdateSandboxDilemma().Instruction;
        parms.deliveryRequiresHistoryReorderingDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler();
        // The history-reordering answer is fixed to the string "cancel"; the handler-taking
        // overload lets a caller choose otherwise.
        parms.deliveryRequiresHistoryReorderingDilemmaHandler.deliveryRequiresHistoryReordering = "cancel";

        // The array is sized from syncInfos, so syncInfos must not be null; j fills it in input
        // order, one slot per record.
        ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines = new ParmsDeliverChangeSetsOrBaselines[syncInfos.Length];
        int j = 0;
        foreach (OutgoingFileSyncInformation syncInfo in syncInfos)
        {
          ParmsDeliverChangeSetsOrBaselines deliverChangeSetOrBaseline = new ParmsDeliverChangeSetsOrBaselines();
          deliverChangeSetOrBaseline.sourceWorkspace = new ParmsWorkspace();
          deliverChangeSetOrBaseline.sourceWorkspace.repositoryUrl = syncInfo.sourceRepositoryURI;
          deliverChangeSetOrBaseline.sourceWorkspace.workspaceItemId = syncInfo.sourceWorkspaceId;
          deliverChangeSetOrBaseline.targetWorkspace = new ParmsWorkspace();
          deliverChangeSetOrBaseline.targetWorkspace.repositoryUrl = syncInfo.targetRepositoryURI;
          deliverChangeSetOrBaseline.targetWorkspace.workspaceItemId = syncInfo.targetWorkspaceId;
          // Each outgoing record yields an entry with a single change set id, from its source
          // workspace to its target workspace.
          deliverChangeSetOrBaseline.changeSetItemIds = new String[] { syncInfo.changesetId };
          deliverChangeSetsOrBaselines[j++] = deliverChangeSetOrBaseline;
        }
        parms.deliverChangeSetsOrBaselines = deliverChangeSetsOrBaselines;

        // Run the post deliver command
        return filesystemRestClient.postDeliver(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        // Worked(1) runs in finally, so it is reported even when the lookup or the post throws.
        monitor.Worked(1);
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO DeliverFiles(String cfa, ParmsDeliverDilemmaHandler deliverDilemmaHandler, ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncInstructions, ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler, ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler, OutgoingFileSyncInformation[] syncInfos, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, /* work= */12);
      try
      {
        // Create the deliver parameters
        ParmsDeliver parms = new ParmsDeliver();
        // The handlers are stored as given, nulls included; nothing is defaulted on this path.
        parms.deliverDilemmaHandler = deliverDilemmaHandler;
        parms.pendingChangesDilemmaHandler = pendingChangesDilemmaHandler;
        parms.outOfSyncInstructions = outOfSyncInstructions;
        parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler;
        parms.deliveryRequiresHistoryReorderingDilemmaHandler = deliveryRequiresHistoryReorderingDilemmaHandler;
        // The private Deliver gets a ten-unit sub-monitor and adds the per-change-set entries, so
        // this caller only builds the handler part of the request.
        return Deliver(parms, cfa, syncInfos, new Core.SubProgressMonitor(monitor, 10));
      }
      finally
      {
        // With the ten-unit sub-monitor this reports eleven of twelve units before Done.
        monitor.Worked(1);
        monitor.Done();
      }
    }

    private com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO Deliver(ParmsDeliver parms, String cfa, OutgoingFileSyncInformation[] syncInfos, Core.IProgressMonitor monitor)
    {
      // The sub-monitor from the caller is again split into twelve units, two for the lookup and
      // eight for the post.
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, /* work= */12);
      try
      {
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));

        // syncInfos must not be null; each record becomes one entry with one change set id, in
        // input order.
        ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines = new ParmsDeliverChangeSetsOrBaselines[syncInfos.Length];
        int j = 0;
        foreach (OutgoingFileSyncInformation syncInfo in syncInfos)
        {
          ParmsDeliverChangeSetsOrBaselines deliverChangeSetOrBaseline = new ParmsDeliverChangeSetsOrBaselines();
          deliverChangeSetOrBaseline.sourceWorkspace = new ParmsWorkspace();
          deliverChangeSetOrBaseline.sourceWorkspace.repositoryUrl = syncInfo.sourceRepositoryURI;
          deliverChangeSetOrBaseline.sourceWorkspace.workspaceItemId = syncInfo.sourceWorkspaceId;
          deliverChangeSetOrBaseline.targetWorkspace = new ParmsWorkspace();
          deliverChangeSetOrBaseline.targetWorkspace.repositoryUrl = syncInfo.targetRepositoryURI;
          deliverChangeSetOrBaseline.targetWorkspace.workspaceItemId = syncInfo.targetWorkspaceId;
          deliverChangeSetOrBaseline.changeSetItemIds = new String[] { syncInfo.changesetId };
          deliverChangeSetsOrBaselines[j++] = deliverChangeSetOrBaseline;
        }
        // This assignment replaces any entries the caller put in
        // parms.deliverChangeSetsOrBaselines, while the handler fields are kept.
        parms.deliverChangeSetsOrBaselines = deliverChangeSetsOrBaselines;

        // Run the post deliver command
        return filesystemRestClient.postDeliver(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO Deliver(String cfa, ParmsDeliver parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, /* work= */10);
      try
      {
        // The caller's ParmsDeliver is posted as given, with no default handlers filled in.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));

        // Run the post ws command
        return filesystemRestClient.postDeliver(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.SuspendResultDTO SuspendChangeSets(String cfa, ParmsSuspendChangeSets parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_suspend_change_sets, /* work= */10);
      try
      {
        // Which change sets are suspended is decided entirely by parms; this wrapper only adds the
        // lookup and the two-plus-eight progress split.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));

        // Run the suspend changeset command
        return filesystemRestClient.postSuspendChangeSets(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    public com.ibm.team.filesystem.rest.client.changeset.ResumeResultDTO ResumeChangeSets(String cfa, ParmsResumeChangeSets parms, Core.IProgressMonitor monitor)
    {
      monitor = Core.ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resume_suspended_change_sets, /* work= */10);
      try
      {
        // Mirrors SuspendChangeSets: the caller's parameters are posted unchanged, and the monitor
        // is completed in finally even if the post throws.
        FSS.IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new Core.SubProgressMonitor(monitor, 2));

        // Run the resume suspended changeset command
        return filesystemRestClient.postResumeChangeSets(parms, new Core.SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

  }
}
