/*
 * Runs work item commands on selected change sets or work items by turning each command into an
 * operation and reacting when it completes. CreateOperation branches on the command. Open builds a
 * URI operation from work item data, and associate shows a selection dialog and builds an add
 * operation. Remove confirms first and may let the user pick items. Quick edit opens lightweight
 * editor dialogs directly and returns no operation. Every repository lookup uses the URL taken
 * from the first element of the list given to the constructor. RunCompleted opens editors after a
 * URI operation or raises a change set refresh after associate or remove, and leaves cancellation
 * and errors to the base class.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.projectareaselection;

namespace com.ibm.team.scm.workitem.handlers
{
	public class WorkItemChangeSetOperationHandler : OperationCommandHandler
	{
		private readonly List<ChangeSetData> changeSetDataList;
		private readonly List<WorkItemData> workItemDataList;
		/// <summary>
		/// Null when the constructor's list is null or empty. Element 0 is assumed to share its
		/// repository with the rest.
		/// </summary>
		private readonly String repositoryURL;
		/// <summary>
		/// False only for CHANGESET_OVERVIEW, and never set by the work item constructor. When
		/// false, remove asks one yes/no question and removes everything, and quick edit skips the
		/// picker.
		/// </summary>
		private readonly bool showRemoveWISelDialog;

		/// <summary>
		/// Leaves workItemDataList null, so for handlers built this way the open commands fall
		/// through CreateOperation to return null.
		/// </summary>
		private WorkItemChangeSetOperationHandler(DependencyObject parent, List<ChangeSetData> changeSetDataList, ICommand command)
			: base(parent, command)
		{
			this.changeSetDataList = changeSetDataList;

			if (null != changeSetDataList && changeSetDataList.Count > 0)
				repositoryURL = changeSetDataList[0].RepositoryURL;
		}

		public WorkItemChangeSetOperationHandler(DependencyObject parent, List<ChangeSetData> changeSetDataList, ICommand command, WrapperViewContext viewHint)
			: this(parent, changeSetDataList, command)
		{
			if (viewHint == WrapperViewContext.CHANGESET_OVERVIEW)
			{
				showRemoveWISelDialog = false;
			}
			else showRemoveWISelDialog = true;
		}

		/// <summary>
		/// viewContext is not read, and changeSetDataList stays null.
		/// </summary>
		public WorkItemChangeSetOperationHandler(DependencyObject parent, List<WorkItemData> workItemDataList, ICommand command, WrapperViewContext viewContext): base(parent, command)
		{
			this.workItemDataList = workItemDataList;
			if (null != workItemDataList && workItemDataList.Count > 0)
				repositoryURL = workItemDataList[0].RepositoryURL;
		}

		/// <summary>
		/// Also used as the dialog title by ConfirmRemoveOnce and ExceptionHandler. Unlisted
		/// commands get an empty title.
		/// </summary>
		public override string ActionTitle
		{
			get
			{
				if (Command == ScmWorkItemCommands.AssociateWorkItem)
					return FilesystemUIResourceUtil.AssociateWorkItems;
				else if (Command == ScmWorkItemCommands.RemoveWorkItem)
					return FilesystemUIResourceUtil.RemoveWorkItems;
				else if (Command == ScmWorkItemCommands.OpenWorkItems || Command == ScmWorkItemCommands.OpenWorkItem)
					return WorkItemUIResourceUtil.OpenWorkItems;
				else if (Command == ScmWorkItemCommands.QuickEditWorkItem)
					return WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
				else return string.Empty;
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				if (Command == ScmWorkItemCommands.AssociateWorkItem)
					return ScmWorkItemUtil.ErrorAssociateWorkItem;
				else if (Command == ScmWorkItemCommands.RemoveWorkItem)
					return ScmWorkItemUtil.ErrorRemoveWorkItem;
				else if (Command == ScmWorkItemCommands.OpenWorkItems || Command == ScmWorkItemCommands.OpenWorkItem ||
                         Command == ScmWorkItemCommands.QuickEditWorkItem)
					return FilesystemUIResourceUtil.OperationFailedMessage;
				else return string.Empty;
			}
		}


		/// <summary>
		/// Cancelled dialogs, declined confirmations, empty selections and the whole quick edit
		/// branch all end at the final return null.
		/// </summary>
		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{

			if ((Command == ScmWorkItemCommands.OpenWorkItem || Command == ScmWorkItemCommands.OpenWorkItems)
					&& null != workItemDataList && workItemDataList.Count > 0)
			{
				AddWorkItemsToHistory(workItemDataList);
				return new CreateWorkItemURIOperation(workItemDataList);
			}
			else if (Command == ScmWorkItemCommands.AssociateWorkItem)
			{
				List<WorkItemSummary> workItemSummaries = null;
				ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
				WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(ParentControl, teamRepository, true, true);
				WPFUtil.ShowModalDialog(dialog);
				// DialogResult is a nullable bool, so comparing with true treats both null and
				// false as cancel.
				if (true == dialog.DialogResult)
				{
					workItemSummaries = dialog.GetResults();
				}

				if (null != workItemSummaries && workItemSummaries.Count > 0)
				{
					ScmWorkItemUtil.AddWorkItemsToHistory(ParentControl, workItemSummaries, repositoryURL);
					return new AddWorkItemsOperation(changeSetDataList, workItemSummaries);
				}
			}
			else if (Command == ScmWorkItemCommands.RemoveWorkItem)
			{
				// Shows an info dialog and stops here when no selected change set has any work
				// item.
				if (ConfirmWorkItems(changeSetDataList, ScmWorkItemCommands.RemoveWorkItem.Name))
				{
					if (showRemoveWISelDialog)
					{
						List<string> wItemsToRemove = null;
						if (GetWorkItemsToRemove(changeSetDataList, out wItemsToRemove))
						{
							return new RemoveWorkItemsOperation(changeSetDataList, wItemsToRemove);
						}
					}
					else if (ConfirmRemoveOnce())
					{
						// The one-argument constructor is used here, so no specific IDs are passed
						// and all work items on the change sets are targeted.
						return new RemoveWorkItemsOperation(changeSetDataList);
					}
				}
			}
			else if (Command == ScmWorkItemCommands.QuickEditWorkItem)
			{
				ProjectAreaWorkingCopy projArea = null;
				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

				// Quick edit failures are only traced at Warning; no error dialog is shown.
				try
				{
					if (ConfirmWorkItems(changeSetDataList, ScmWorkItemCommands.QuickEditWorkItem.Name))
					{
						// The picker is shown outside the overview. GetWorkItems returns null if
						// the picker is cancelled, and the count check below then skips the editors.
						List<String> workItemsIDsToQuickEdit = GetWorkItems(changeSetDataList, showRemoveWISelDialog);

						List<ProjectAreaWorkingCopy> projectAreasToSearch = ProjectAreaPicker.GetAllConnectedProjectAreas(repository, false);
						if (null != projectAreasToSearch && 0 < projectAreasToSearch.Count)
						{
							// The first connected project area serves every editor. When there is
							// none, no editor opens, but history is still added below.
							projArea = projectAreasToSearch[0];
						}

						if (workItemsIDsToQuickEdit != null && 0 < workItemsIDsToQuickEdit.Count)
						{
							foreach (String workItemId in workItemsIDsToQuickEdit)
							{
								if (projArea != null)
								{
									LightweightWorkItemEditorContext context = new LightweightWorkItemEditorContext(workItemId, projArea);
									LightweightWorkItemEditorDialog dialog = new LightweightWorkItemEditorDialog(ParentControl, context);
									// Show is modeless, so one editor opens per selected ID
									// without waiting for the previous one.
									dialog.Show();
								}
							}

							AddWorkItemsToHistory(changeSetDataList, workItemsIDsToQuickEdit);
						}
					}
				}
				catch (Exception e)
				{
					RTCTrace.Msg(TraceLevel.Warning, "Error responding to QuickEditWorkItem CreateOperation" + e.Message);
				}
			}

			return null;
		}

		/// <summary>
		/// The repository is resolved once. If repositoryURL is null, the connection validated for
		/// the first item is reused for later ones. A failure in one item is traced and the loop
		/// moves on to the next.
		/// </summary>
		private void AddWorkItemsToHistory(List<WorkItemData> workItemList)
		{
			ITeamRepository repository = null;
			if (null != repositoryURL)
				repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

			if (null != workItemList && workItemList.Count > 0)
			{
				foreach (WorkItemData wItem in workItemList)
				{
					try
					{
						if (null != wItem.WorkItemItemId)
						{
							string summary = GetSummaryfromLabel(wItem.Summary);
							string workItemItemId = wItem.WorkItemItemId;
							int id = GetIdfromLabel(wItem.Summary);
							if (null == repository)
								repository = RepositoryConnectionUtils.ValidateRepositoryConnection(this.ParentControl, wItem.RepositoryURL);
							if (null != repository)
							{
								WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(wItem.RepositoryURL, workItemItemId, summary, id, repository);
								WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, new EventArgs());
							}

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
		/// Matching is on WorkItemItemId. An item linked to two selected change sets raises the
		/// history event twice.
		/// </summary>
		private void AddWorkItemsToHistory(List<ChangeSetData> changeSetDataList, List<String> workItemList)
		{
			ITeamRepository repository = null;
			if (null != repositoryURL)
				repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

			if (null != changeSetDataList && changeSetDataList.Count > 0)
			{
				foreach (ChangeSetData cSet in changeSetDataList)
				{
					try
					{
						if (0 != cSet.WorkItems.Count)
						{
							foreach (WorkItemDataInChangeset wItem in cSet.WorkItems)
							{
								if (workItemList.Contains(wItem.WorkItemItemId))
								{
									string summary = GetSummaryfromLabel(wItem.Summary);
									int id = GetIdfromLabel(wItem.Summary);
									if (null == repository)
										repository = RepositoryConnectionUtils.ValidateRepositoryConnection(this.ParentControl, cSet.RepositoryURL);
									if (null != repository)
									{
										WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(cSet.RepositoryURL, wItem.WorkItemItemId, summary, id, repository);
										WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, new EventArgs());
									}
								}
							}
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
		/// Deduplicates work items by Location when present, otherwise by item ID, and offers them
		/// in a checked list. The out list is never null. Returns true only when the dialog is
		/// accepted with at least one WorkitemInfo selected.
		/// </summary>
		private static bool GetWorkItemsToRemove(ICollection<ChangeSetData> changeSetDataList, out List<string> workitemsToRemove)
		{
			workitemsToRemove = new List<string>();

			if (null != changeSetDataList && changeSetDataList.Count > 0)
			{
				Hashtable workItems = new Hashtable();
				foreach (ChangeSetData changeSet in changeSetDataList)
				{
					if (0 != changeSet.WorkItems.Count)
					{
						foreach (WorkItemDataInChangeset wItem in changeSet.WorkItems)
						{
							if (string.IsNullOrEmpty(wItem.Location))
							{
								if (!workItems.ContainsKey(wItem.WorkItemItemId))
								{
									workItems[wItem.WorkItemItemId] = new WorkitemInfo(wItem.WorkItemItemId, wItem.Summary);
								}
							}
							else
							{
								if (!workItems.ContainsKey(wItem.Location))
								{
									// Location-keyed entries get their summary converted from HTML
									// and entity-decoded before display.
									workItems[wItem.Location] = new WorkitemInfo(wItem.Location, System.Web.HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wItem.Summary)));
								}
							}
						}
					}
				}

				// Hashtable values are copied in hash order, so the dialog's order need not match
				// the change set order.
				WorkitemInfo[] workItemArray = new WorkitemInfo[workItems.Values.Count];
                workItems.Values.CopyTo(workItemArray, 0);

				CheckedListSelectionDialog dialog = new CheckedListSelectionDialog(null, ScmWorkItemUtil.RemoveWorkItems, ScmWorkItemUtil.SelectWorkitems, workItemArray);
				WPFUtil.ShowModalDialog(dialog);			

				if (true == dialog.DialogResult)
				{
					object[] items = dialog.GetSelectedItems();
					if (items != null)
					{
						for (int i = 0; i < items.Length; i++)
						{
							if (items[i] is WorkitemInfo)
							{
								workitemsToRemove.Add(((WorkitemInfo)items[i]).ID);
							}
						}
					}
					return (workitemsToRemove.Count > 0);
				}
			}
			return false;
		}

		/// <summary>
		/// Collects unique IDs (Location, or else item ID) in the order first seen. For example,
		/// change sets linked to A,B and A give [A, B]. Without the dialog that list is returned as
		/// is. With the dialog, cancel returns null and accept returns only the checked IDs, which
		/// may be empty. Null or empty input also returns null.
		/// </summary>
		private static List<String> GetWorkItems(ICollection<ChangeSetData> changeSetDataList, bool isShowDlgOptionOn)
		{
			List<string> workItemIDList = new List<string>();
			WorkitemInfo workItemInfo = null;
			if (null != changeSetDataList && changeSetDataList.Count > 0)
			{
				Hashtable workItems = new Hashtable();
				foreach (ChangeSetData changeSet in changeSetDataList)
				{
					if (0 != changeSet.WorkItems.Count)
					{
						foreach (WorkItemDataInChangeset wItem in changeSet.WorkItems)
						{
							if (string.IsNullOrEmpty(wItem.Location))
							{
								if (!workItems.ContainsKey(wItem.WorkItemItemId))
								{
									workItemInfo = new WorkitemInfo(wItem.WorkItemItemId, wItem.Summary);
									workItems[wItem.WorkItemItemId] = workItemInfo;
									workItemIDList.Add(workItemInfo.ID);
								}
							}
							else
							{
								if (!workItems.ContainsKey(wItem.Location))
								{
									workItemInfo = new WorkitemInfo(wItem.Location, wItem.Summary);
									workItems[wItem.Location] = workItemInfo;
									workItemIDList.Add(workItemInfo.ID);
								}
							}
						}
					}
				}

				WorkitemInfo[] workItemArray = new WorkitemInfo[workItems.Values.Count];
				workItems.Values.CopyTo(workItemArray, 0);
				if (!isShowDlgOptionOn) return workItemIDList;

				// Cleared so that only the user's picks are returned, not every ID collected
				// above.
				workItemIDList.Clear();
				CheckedListSelectionDialog dialog = new CheckedListSelectionDialog(null, WorkItemUIResourceUtil.QuickEditWorkItem_Menu, WorkItemUIResourceUtil.SelectWorkItems, workItemArray);
				WPFUtil.ShowModalDialog(dialog);

				if (true == dialog.DialogResult)
				{
					object[] items = dialog.GetSelectedItems();
					if (items != null)
					{
						for (int i = 0; i < items.Length; i++)
						{
							if (items[i] is WorkitemInfo)
							{
								workItemIDList.Add(((WorkitemInfo)items[i]).ID);
							}
						}
					}
					return workItemIDList;
				}
			}
			return null;
		}

		/// <summary>
		/// True if any change set has work items; the loop does not stop early. The info dialog is
		/// shown only for the remove and quick edit names.
		/// </summary>
		private bool ConfirmWorkItems(List<ChangeSetData> changeSetList, string commandName)
		{
			bool confirmAction = false;

			foreach (ChangeSetData changeSet in changeSetList)
			{
				if (changeSet.HasWorkItems)
					confirmAction = true;
			}
			if (!confirmAction)
			{
				if (commandName == ScmWorkItemCommands.RemoveWorkItem.Name)
				{
					MessageDialog.Info(FilesystemUIResourceUtil.RemoveWorkItems, FilesystemUIResourceUtil.NoWorkItemsInChangeSets);
				}
				else if( commandName == ScmWorkItemCommands.QuickEditWorkItem.Name)
				{
                    MessageDialog.Info(WorkItemUIResourceUtil.QuickEditWorkItem_Menu, FilesystemUIResourceUtil.NoWorkItemsInChangeSets);
                }
				return false;
			}
			return true;
		}

		private bool ConfirmRemoveOnce()
		{
			// The default button is No, so dismissing the question does not remove anything.
			if (MessageDialog.YesNo(ActionTitle, FilesystemUIResourceUtil.RemoveWorkItemsWarning, MessageBoxResult.No) == MessageBoxResult.Yes)
			{
				return true;
			}
			else return false;
		}

		private bool ShouldRaiseRefreshEvent()
		{
			// Only associate and remove change change set links, so only they trigger a refresh.
			if ((Command == ScmWorkItemCommands.AssociateWorkItem) || (Command == ScmWorkItemCommands.RemoveWorkItem))
			{
				return true;
			}
			else return false;
		}

		private void RaiseRefreshEvent()
		{
			if (ShouldRaiseRefreshEvent())
				ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(Command, repositoryURL, ChangeSetIDLst());
		}

		private List<string> ChangeSetIDLst()
		{
			List<string> changeSetIDLst = new List<string>();
			if (changeSetDataList != null)
			{
				foreach (ChangeSetData changeSet in changeSetDataList)
				{
					changeSetIDLst.Add(changeSet.ChangeSetItemID);
				}
			}
			return changeSetIDLst;
		}


		protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
		{

			// let base class (OperationCommandHandler) handle exceptions and operation cancelation
			if (cancelled || error != null)
			{
				base.RunCompleted(operation, result, cancelled, error); // handles exceptions and operation cancelation; not handled here
				return;
			}

			try
			{
				if (operation is CreateWorkItemURIOperation)
				{
					if(!String.IsNullOrEmpty(repositoryURL))
					{
						List<int> workItemsIds = ((CreateWorkItemURIOperation)operation).WorkItemIdList;
						ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
						// A null ID list opens nothing and raises no error.
						if (workItemsIds != null)
						{
							WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemsInDefaultEditor(ParentControl, workItemsIds, teamRepository);
						}
					}
					else
						throw new Exception(WorkItemUIResourceUtil.OpenWorkItems);
				}
				else
				{
					RaiseRefreshEvent();
				}

			}
			catch (Exception ex)
			{
				// Associate and remove get their own error texts; every other command shares the
				// generic failure message.
				if (Command == ScmWorkItemCommands.AssociateWorkItem)
				{
					ExceptionHandler.Handle(ParentControl, ActionTitle, ScmWorkItemUtil.ErrorAssociateWorkItem, ex);
				}
				else if (Command == ScmWorkItemCommands.RemoveWorkItem)
				{
					ExceptionHandler.Handle(ParentControl, ActionTitle, ScmWorkItemUtil.ErrorRemoveWorkItem, ex);
				}
				else if (Command == ScmWorkItemCommands.OpenWorkItem || Command == ScmWorkItemCommands.OpenWorkItems)
				{
					ExceptionHandler.Handle(ParentControl, ActionTitle, FilesystemUIResourceUtil.OperationFailedMessage, ex);
				}
				else
				{
					ExceptionHandler.Handle(ParentControl, ActionTitle, FilesystemUIResourceUtil.OperationFailedMessage, ex);
				}
			}

		}

		/// <summary>
		/// Returns the text after the first colon, keeping any leading space, so "42: Crash" gives
		/// " Crash". A label with no colon, or a null label, is returned unchanged.
		/// </summary>
		private string GetSummaryfromLabel(string label)
		{

			if (!string.IsNullOrEmpty(label) && label.Contains(":"))
			{

				int index = label.IndexOf(":") + 1;
				int cnt = label.Length - index;

				return label.Substring(index, cnt);
			}
			return label;
		}


		/// <summary>
		/// Parses the text before the first colon, so "42: Crash" gives 42, and no colon gives 0. A
		/// non-numeric prefix makes int.Parse throw; the callers catch this for each item.
		/// </summary>
		private int GetIdfromLabel(string label)
		{

			if (!string.IsNullOrEmpty(label) && label.Contains(":"))
			{

				string idStr = label.Substring(0, label.IndexOf(":"));
				return int.Parse(idStr);
			}
			return 0;
		}
	}

	internal enum WorkItemURLType
	{
		BROWSER,
		ITEMID
	}

}
