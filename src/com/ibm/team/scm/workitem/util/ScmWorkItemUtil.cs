/*
 * Static helpers that connect source control to work items. They find the project area that owns a
 * workspace, expose resource strings, and turn work item wrappers into change set and work item
 * data records. They also publish work items to the history through WorkItemEventMediator, read a
 * root element name from XML, and handle the work item association prompts during a deliver. The
 * class has no fields, so the methods share no state. ShouldAskForNewWorkItems and HasWorkItems
 * report whether outgoing sync entries lack linked work items. The array overload of
 * GetNewWorkItemsForAssociation resolves a repository and hands off to the repository overload,
 * which runs the dialogs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.workitem.data;
using System.Linq;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.filesystem.ui;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.events;

namespace com.ibm.team.scm.workitem.util
{
  public class ScmWorkItemUtil
  {
    /// <summary>
    /// The project area that owns the workspace or stream: its owner when that is a project area,
    /// the project area of its owning team area, else (a user's own workspace) null.
    /// </summary>
    public static com.ibm.team.process.common.ProjectAreaWorkingCopy GetOwnerProjectArea(string repositoryUrl, string workspaceItemId, IProgressMonitor monitor)
    {
      // The 100 units of work are split into 50 for fetching the workspace details and 50 for the
      // project area lookup.
      monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
      try
      {
        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
        var details = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceItemId, false, false, false, false, new SubProgressMonitor(monitor, 50));
        // An unknown owner or owner type gives null, the same result as a workspace owned by a
        // user.
        if (details == null || details.Owner == null || details.Owner.TypeName == null)
        {
          return null;
        }
        var process = com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance();
        // The owner kind is matched on the suffix of its type name, so any type name ending in
        // "ProjectArea" is resolved directly by its UUID.
        if (details.Owner.TypeName.EndsWith("ProjectArea"))
        {
          return process.GetProjectAreaByUUID(repository, details.Owner.ItemId, new SubProgressMonitor(monitor, 50));
        }
        if (details.Owner.TypeName.EndsWith("TeamArea"))
        {
          return process.GetProjectAreaForTeamArea(repository, details.Owner.ItemId, new SubProgressMonitor(monitor, 50));
        }
        return null;
      }
      finally
      {
        // Done runs in the finally block, so the monitor is closed on every return path and on
        // exceptions.
        monitor.Done();
      }
    }


    #region ScmWorkItemLibraryResources

    /// <summary>
    /// Each property reads the same-named ScmWorkItemLibraryResources entry on every access.
    /// </summary>
    public static String WorkItemsChangeSet_Menu
    {
      get { return ScmWorkItemLibraryResources.WorkItemsChangeSet_Menu; }
    }

    public static String ErrorAssociateWorkItem
    {
      get { return ScmWorkItemLibraryResources.ErrorAssociateWorkItem; }
    }

    public static String RemoveWorkItems
    {
      get { return ScmWorkItemLibraryResources.RemoveWorkItems; }
    }

    public static String RemoveWorkItem
    {
      get { return ScmWorkItemLibraryResources.RemoveWorkItem; }
    }

    public static String SelectWorkitems
    {
      get { return ScmWorkItemLibraryResources.SelectWorkitems; }
    }

    public static String ErrorRemoveWorkItem
    {
      get { return ScmWorkItemLibraryResources.ErrorRemoveWorkItem; }
    }

    #endregion

    #region Operations
    /// <summary>
    /// Makes one ChangeSetData per wrapper, in input order, each carrying a one-element work item
    /// list. Two wrappers for the same change set give two separate entries, not one merged entry.
    /// </summary>
    public static List<ChangeSetData> GetChangeSetDataList(List<PcWorkItemWrapper> wrapperList)
    {
      List<ChangeSetData> changeSetDataList = new List<ChangeSetData>(wrapperList.Count);
      foreach (PcWorkItemWrapper wrapper in wrapperList)
      {
        WorkItemDataInChangeset workItem = new WorkItemDataInChangeset();
        workItem.Id = wrapper.WorkItemSyncDTO.Id;
        workItem.Summary = wrapper.WorkItemSyncDTO.Label;
        workItem.WorkItemItemId = wrapper.WorkItemSyncDTO.WorkItemItemId;

        changeSetDataList.Add(new ChangeSetData(wrapper.RepositoryURL, wrapper.WorkspaceItemID, wrapper.ChangeSetWrapper.ChangeSetId, new List<WorkItemDataInChangeset> { workItem }));
      }
      return changeSetDataList;
    }

    /// <summary>
    /// Makes one WorkItemData per wrapper in input order, built from the repository URL and the
    /// wrapper's sync DTO.
    /// </summary>
    public static List<WorkItemData> GetWorkItemDataList(List<PcWorkItemWrapper> wrapperList)
    {
      List<WorkItemData> workItemList = new List<WorkItemData>(wrapperList.Count);
      foreach (PcWorkItemWrapper wrapper in wrapperList)
      {
        workItemList.Add(new WorkItemData(wrapper.RepositoryURL, wrapper.WorkItemSyncDTO.Id, wrapper.WorkItemSyncDTO.WorkItemItemId, wrapper.WorkItemSyncDTO.Label));
      }
      return workItemList;
    }
    /// <summary>
    /// Does nothing when the URL is null or the connection cannot be validated. Otherwise it raises
    /// the update-history event once per summary.
    /// </summary>
    public static void AddWorkItemsToHistory(DependencyObject parent, List<WorkItemSummary> workItemList, String repositoryURL)
    {
      if (repositoryURL != null)
      {
        ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(parent, repositoryURL);
        if (repo == null)
        {
          return;
        }
        if (workItemList != null && workItemList.Count > 0)
        {
          foreach (WorkItemSummary workItemSummary in workItemList)
          {
            try
            {
              WorkItemHistoryWrapper workItemHistoryWrapper = new WorkItemHistoryWrapper(repositoryURL, workItemSummary.ItemId, workItemSummary.Summary, workItemSummary.Id, repo);
              // ProjectArea is dereferenced here, so a summary without one throws; the catch below
              // traces that error and the loop moves on to the next summary.
              workItemHistoryWrapper.ProjectAreaItemId = workItemSummary.ProjectArea.DTO.ItemId;
              workItemHistoryWrapper.ProjectArea = workItemSummary.ProjectArea;
              workItemHistoryWrapper.OwnerItemId = workItemSummary.OwnerItemId;
              workItemHistoryWrapper.Type = workItemSummary.Type;
              workItemHistoryWrapper.State = workItemSummary.State;
              workItemHistoryWrapper.Resolution = workItemSummary.Resolution;
              WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(workItemHistoryWrapper, new EventArgs());
            }
            catch (Exception e)
            {
              RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + e.Message);
            }
          }
        }
      }
    }
    /// <summary>
    /// Unlike the overload that takes a parent and URL, this overload needs no connection check and
    /// raises the add-to-history event, not the update event.
    /// </summary>
    public static void AddWorkItemsToHistory(IEnumerable<WorkItemSummary> workItemList)
    {
      if (workItemList != null)
      {
        foreach (WorkItemSummary workItemSummary in workItemList)
        {
          try
          {
            // Summaries without a project area, or whose project area has no Parent, are skipped
            // silently.
            if (workItemSummary.ProjectArea != null && workItemSummary.ProjectArea.Parent != null)
            {
              WorkItemHistoryWrapper workItemHistoryWrapper = new WorkItemHistoryWrapper(workItemSummary.ItemId, workItemSummary.Summary, workItemSummary.Id, workItemSummary.ProjectArea.Parent);
              WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(workItemHistoryWrapper, new EventArgs());
            }
          }
          catch (Exception e)
          {
            RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + e.Message);
          }

        }
      }
    }

    /// <summary>
    /// Forwards ready-made wrappers one by one. A failure on one is traced and does not stop the
    /// rest.
    /// </summary>
    public static void AddWorkItemsToHistory(IEnumerable<WorkItemHistoryWrapper> workItemHistoryWrappers)
    {
      if (workItemHistoryWrappers != null)
      {
        foreach (WorkItemHistoryWrapper workItemHistoryWrapper in workItemHistoryWrappers)
        {
          try
          {
            WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(workItemHistoryWrapper, new EventArgs());
          }
          catch (Exception e)
          {
            RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + e.Message);
          }
        }
      }
    }

    /// <summary>
    /// Returns the name of the first element among the document's top-level nodes, which is its
    /// root element, or an empty string for null or empty input. For example, "&lt;conflict
    /// a='1'/&gt;" gives "conflict".
    /// </summary>
    public static string GetAdviceProblemId(string xmlData)
    {
      if (!String.IsNullOrEmpty(xmlData))
      {
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while parsing.
        doc.XmlResolver = null;
        // Malformed XML throws an XmlException here, which reaches the caller.
        doc.InnerXml = xmlData;

        // Top-level nodes can include the XML declaration and comments, so only the first
        // XmlElement counts.
        foreach (XmlNode node in doc.ChildNodes)
        {
          XmlElement rootElement = node as XmlElement;

          if (rootElement != null && !String.IsNullOrEmpty(rootElement.Name))
          {
            return rootElement.Name;
          }
        }
      }
      return String.Empty;
    }
    #endregion

    /// <summary>
    /// Only the first entry is inspected; its source repository URI chooses the repository for the
    /// whole deliver.
    /// </summary>
    public static WorkItemSummary[] GetNewWorkItemsForAssociation(DependencyObject parent, OutgoingFileSyncInformation[] outgoingChangeSetInfo, DeliverWorkItemPreferences deliverWorkItemOptions, out bool cancelDeliver)

    {
      cancelDeliver = false;
      if(outgoingChangeSetInfo[0] != null)
      {
       ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(outgoingChangeSetInfo[0].sourceRepositoryURI);

        return GetNewWorkItemsForAssociation(parent, repository, deliverWorkItemOptions, out cancelDeliver);
      }
      
      // A null first entry gives an empty result with cancelDeliver left false, so the deliver
      // goes on without associations.
      return new List<WorkItemSummary>().ToArray();
    }

    public static WorkItemSummary[] GetNewWorkItemsForAssociation(DependencyObject parent, ITeamRepository repository, DeliverWorkItemPreferences deliverWorkItemOptions, out bool cancelDeliver)
    {   
      cancelDeliver = false;
      List<WorkItemSummary> workItemSummaryList = new List<WorkItemSummary>();
      if(repository == null)
      {
        return workItemSummaryList.ToArray();
      }
      
      // When the preference does not already ask for work items, a three-way dialog comes first.
      // Yes opens the selection dialog, Cancel aborts the deliver, and any other result continues
      // without selecting.
      bool askTheUserForWorkitems = deliverWorkItemOptions.AskForWorkItems;

      if (!askTheUserForWorkitems)
      {
        BasicMessageDialog associationDialog = new BasicMessageDialog(parent, ScmWorkItemLibraryResources.Deliver
                                                                 , ScmWorkItemLibraryResources.Deliver_Not_Associate_Question
                                                                 , SystemIcons.Question
                                                                 , BasicMessageDialog.Yes_No_Cancel
                                                                 , System.Windows.MessageBoxResult.Cancel, ScmWorkItemLibraryResources.AssociateWorkItemButtonLabel, ScmWorkItemLibraryResources.ContinueWithoutWIButtonLabel, ScmWorkItemLibraryResources.CancelButtonLabel);
        WPFUtil.ShowModalDialog(associationDialog);

        switch (associationDialog.Result)
        {
          case System.Windows.MessageBoxResult.Yes:
            {
              askTheUserForWorkitems = true;
              break;
            }
          case System.Windows.MessageBoxResult.Cancel:
            {
              cancelDeliver = true;
              return workItemSummaryList.ToArray();
            }
          default:
            break;
        }
      }

      if (repository != null && askTheUserForWorkitems)
      {
          // The selection dialog may return null, which is treated as an empty selection.
          workItemSummaryList = WorkItemSelectionDialog.GetWorkItems(parent, repository);
          if (workItemSummaryList == null)
          {
            workItemSummaryList = new List<WorkItemSummary>();
          }
      }

      if (workItemSummaryList.Count == 0)
      {
        // This tests the stored preference, not the local flag. For example, with AskForWorkItems
        // false, the user picks Yes in the first dialog and then selects nothing. The method
        // returns an empty array with cancelDeliver false and shows no second confirmation.
        if (deliverWorkItemOptions.AskForWorkItems)
        {
          BasicMessageDialog deliverWOAssocDialog = new BasicMessageDialog(null
                                                                   , ScmWorkItemLibraryResources.Deliver
                                                                   , ScmWorkItemLibraryResources.Deliver_Not_Associate_Question
                                                                   , SystemIcons.Question
                                                                   , BasicMessageDialog.OK_Cancel
                                                                   , System.Windows.MessageBoxResult.Cancel,ScmWorkItemLibraryResources.ContinueWithoutWIButtonLabel, ScmWorkItemLibraryResources.CancelButtonLabel);
          WPFUtil.ShowModalDialog(deliverWOAssocDialog);

          // Only an explicit Cancel in the confirmation aborts; continuing returns the empty
          // array.
          if (System.Windows.MessageBoxResult.Cancel == deliverWOAssocDialog.Result)
          {
            cancelDeliver = true;
          }
        }   
      }
      return workItemSummaryList.ToArray();
    }


    /// <summary>
    /// A null array counts as needing work items. Otherwise the result is true as soon as one entry
    /// has none, and an empty array gives false.
    /// </summary>
    public static bool ShouldAskForNewWorkItems(OutgoingFileSyncInformation[] outgoingSyncInfos)
    {
      if(outgoingSyncInfos == null)
      {
        return true;
      }
      
      bool shouldAseForWorkItems = false;
      
      foreach (var outgoingSyncInfo in outgoingSyncInfos)
      {
        if(!HasWorkItems(outgoingSyncInfo))
        {
          shouldAseForWorkItems = true;
          break;
        }
      }

      return shouldAseForWorkItems;
    }

    
    /// <summary>
    /// True only when workItemInfos is non-null and has at least one element.
    /// </summary>
    public static bool HasWorkItems(OutgoingFileSyncInformation outgoingSyncInfo)
    {
      if (outgoingSyncInfo.workItemInfos == null)
      {
        return false;
      }
      if (outgoingSyncInfo.workItemInfos.Length != 0)
      {
        return true;
      }

      return false;
    }
    
    
  }
}
