/*
 * Handles team advisor events for the require-workitem-approval problem. When an advice's problem
 * id matches, it adds an open-work-items action, and when a description link carrying the work
 * item tag is clicked, it opens the linked items. Both paths go through an OperationRunner with a
 * status bar progress viewer. A background step turns repository UUIDs into repository URIs, then
 * a completion callback gets the team repository and opens the items. The action path parses the
 * advice XML into one dictionary per work item, while the link path reads UUIDs from the link's
 * argument map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;

using System.Xml;

using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.handlers
{
    public class WorkItemAdviseHandler
    {
        /// <summary>
        /// Used twice: as the problem id that InterestedAdvise compares against, and as the root
        /// element name that GetActionData looks for in the advice XML.
        /// </summary>
        private const string REQUIRE_WI_APPROVAL_PROBLEM_ID = "require-workitem-approval-errors";
        /// <summary>
        /// Read from the outer problem element, not from each item, so every work item parsed from
        /// one advice shares this repository UUID.
        /// </summary>
        private const string REPOSITORY_UUID_KEY = "repository-uuid";
        private const string WORKITEM_UUID_KEY = "work-item-uuid";
        private const string WORKITEM_NUMBER_KEY = "work-item-number";

        /// <summary>
        /// Each instance adds its own subscriptions to the shared mediator, so two instances would
        /// add the action twice and open a clicked link's items twice.
        /// </summary>
        public WorkItemAdviseHandler()
        {
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
            TeamAdvisorEventMediator.DefaultInstance.DescriptionLinkClick += AdviseDescriptionLinkClick;
        }

        /// <summary>
        /// The callback stored here is called later with the repository URL and the advice XML when
        /// the user picks the action.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            if (InterestedAdvise(e.Data))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(WorkItemUIResourceUtil.OpenWorkItems, OpenWorkItems));
            }
        }

        /// <summary>
        /// A null or different problem id makes Equals return false, so no action is offered.
        /// </summary>
        private static bool InterestedAdvise(String xmlData)
        {
            String problemId = ScmWorkItemUtil.GetAdviceProblemId(xmlData);
            return REQUIRE_WI_APPROVAL_PROBLEM_ID.Equals(problemId);
        }

        /// <summary>
        /// The runner picks the DescriptionLinkEventArgs overloads of ExecuteGetRepository and
        /// ShowWorkItems from its generic type arguments.
        /// </summary>
        private void AdviseDescriptionLinkClick(object sender, DescriptionLinkEventArgs e)
        {
            if (AmlConstants.WORKITEM_PARM_TAG.Equals(e.Key))
            {
                OperationRunner<DescriptionLinkEventArgs, string> runner = new OperationRunner<DescriptionLinkEventArgs, string>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, WorkItemUIResourceUtil.OpenWorkItems));
                runner.Run(ExecuteGetRepository, e, ShowWorkItems);
            }
        }

        /// <summary>
        /// repositoryurl is not used, because repositories are resolved from the UUIDs in the XML.
        /// GetActionData runs here on the calling thread, so malformed XML throws before the runner
        /// starts.
        /// </summary>
        private static void OpenWorkItems(String repositoryurl, String xmldata)
        {
            OperationRunner<List<IDictionary<string,string>>, IDictionary<string,string>> runner = new OperationRunner<List<IDictionary<string, string>>, IDictionary<string, string>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, WorkItemUIResourceUtil.OpenWorkItems));
            runner.Run(ExecuteGetRepository, GetActionData(xmldata), ShowWorkItems);
        }

		/// <summary>
		/// Returns the URI of the repository named by REPOSITORY_KEY in the link arguments. It
		/// returns null when the arguments, the key or the repository lookup are missing, and
		/// ShowWorkItems then does nothing.
		/// </summary>
		private static String ExecuteGetRepository(DescriptionLinkEventArgs args, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 50);
			try
			{
				string repoUuid;
				if (args != null && args.ArgMap != null && args.ArgMap.TryGetValue(AmlConstants.REPOSITORY_KEY, out repoUuid))
				{
					TeamRepositoryDTO TeamRepositoryDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(repoUuid, new SubProgressMonitor(monitor, 25));
					if (TeamRepositoryDTO != null)
					{
						return TeamRepositoryDTO.RepositoryURI;
					}
				}
				return null;
			}
			finally
			{
				monitor.Done();
			}
		}

        /// <summary>
        /// Builds a map from repository UUID to URI, which ShowWorkItems uses for each item. It
        /// returns null for a null or empty list, and an empty map if no UUID resolves.
        /// </summary>
        private static IDictionary<string, string> ExecuteGetRepository(List<IDictionary<string, string>> workItemList, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 105);
            try
            {
                if (workItemList != null && workItemList.Count > 0)
                {
                    int howmany = workItemList.Count; 
                    Dictionary<string, string> repintInfo = new Dictionary<string, string>(howmany);
                    foreach (IDictionary<string, string> temp in workItemList)
                    {
                        string repoUuid;
                        temp.TryGetValue(REPOSITORY_UUID_KEY, out repoUuid);
                        if (!String.IsNullOrEmpty(repoUuid))
                        {
                            // Progress steps use integer division, so with 3 items each step is
                            // 33, and with more than 100 items each step is 0.
                            TeamRepositoryDTO TeamRepositoryDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(repoUuid, new SubProgressMonitor(monitor, 100 / howmany));
							// When several items share a repository UUID, the lookup still runs
							// for each of them, but only the first URI is stored.
							if (TeamRepositoryDTO != null && !repintInfo.ContainsKey(repoUuid))
							{
								repintInfo[repoUuid] = TeamRepositoryDTO.RepositoryURI;
                            }
                            monitor.Worked(100 / howmany);
                        }
                    }
                    return repintInfo;
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

		/// <summary>
		/// After a cancel nothing happens. After an exception the dialog is shown and the method
		/// still continues, though a null or empty URI skips the opening step.
		/// </summary>
		private static void ShowWorkItems(DescriptionLinkEventArgs args, String repoURI, bool iscanceled, Exception exception)
		{
			if (iscanceled)
			{
				return;
			}
			if (exception != null)
			{
				ExceptionHandler.DisplayExceptionInDialog(null, WorkItemUIResourceUtil.OpenWorkItems, WorkItemUIResourceUtil.ErrorOpenWorkItem, exception);
			}

			if (args != null && args.ArgMap != null && !String.IsNullOrEmpty(repoURI))
			{
				try
				{
					ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURI);
					string itemUuids;
					if (args.ArgMap.TryGetValue(AmlConstants.UUIDS_KEY, out itemUuids))
					{
						// Splits on runs of whitespace, so "a b\n c" gives a, b and c. Leading
						// whitespace would give an empty first entry.
						string[] itemsArray = System.Text.RegularExpressions.Regex.Split(itemUuids, "\\s+");
						WorkItemsUIUtil.OpenWorkItems(null, itemsArray, repo);
					}
				}
				catch (Exception ex)
				{
					RTCTrace.Msg(TraceLevel.Error, string.Format("Error opening WorkItem: Repository {0} from team advisor {1}", repoURI, ex));
				}
			}
		}

        private static void ShowWorkItems(List<IDictionary<string, string>> workItemList, IDictionary<string, string> repoMap, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return;
            }
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, WorkItemUIResourceUtil.OpenWorkItems, WorkItemUIResourceUtil.ErrorOpenWorkItem, exception);
            }

            if (workItemList != null && repoMap != null)
            {
                // Each item is opened on its own, so one failure does not stop the rest. A missing
                // number key, an unresolved repository UUID (KeyNotFoundException) or a
                // non-numeric number (int.Parse) is logged and the loop moves on.
                foreach (IDictionary<string, string> temp in workItemList)
                {
                    string wiId = null;
                    string repoURI = null;
                    try
                    {
                        wiId =  temp[WORKITEM_NUMBER_KEY];
                        repoURI = repoMap[temp[REPOSITORY_UUID_KEY]];
                        ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURI);
                        WorkItemsUIUtil.OpenWorkItem(int.Parse(wiId), repo);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, string.Format("Error opening WorkItem: {0} Repository {1} from team advisor {2}", wiId, repoURI, ex));
                    }
                }
            }
        }

        /**
         * given an xml return a list containing Dictionary<String,String> with key-value pair of parms
         * 
         * @param xmlData
         * @return list of map containing wi uuid , wi number and repo uuid
         */
        private static List<IDictionary<string,string>> GetActionData(String xmlData)
        {
            // Only the document's top-level nodes are checked, so the problem element must be the
            // root. It returns null for empty input or a root with a different name.
            if (!String.IsNullOrEmpty(xmlData))
            {
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, external DTDs and entities in the advice XML are not fetched.
                xdoc.XmlResolver = null;
                xdoc.InnerXml = xmlData;

                foreach (object temp in xdoc.ChildNodes)
                {
                    XmlElement element = temp as XmlElement;
                    if (element != null && REQUIRE_WI_APPROVAL_PROBLEM_ID.Equals(element.Name))
                    {
                        return GetAttributes(element);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns one dictionary per child element that has both a work item UUID and a number.
        /// Children missing either attribute are skipped.
        /// </summary>
        private static List<IDictionary<string, string>> GetAttributes(XmlElement element)
        {
            if (element != null)
            {
                List<IDictionary<string, string>> repoMap = new List<IDictionary<string, string>>(element.ChildNodes.Count);
                foreach (object temp in element.ChildNodes)
                {
                    XmlElement item = temp as XmlElement;
                    if (item != null)
                    {
                        string wiUuidAttr = item.GetAttribute(WORKITEM_UUID_KEY);
                        string wiNumberAttr = item.GetAttribute(WORKITEM_NUMBER_KEY);
                        if (!String.IsNullOrEmpty(wiNumberAttr) && !String.IsNullOrEmpty(wiUuidAttr))
                        {
                            Dictionary<string, string> temp1 = new Dictionary<string, string>(3);
                            temp1[WORKITEM_UUID_KEY] = wiUuidAttr;
                            temp1[WORKITEM_NUMBER_KEY] = wiNumberAttr;
                            // GetAttribute returns an empty string when the attribute is absent.
                            // ExecuteGetRepository then skips the entry, and ShowWorkItems fails
                            // its map lookup and logs it.
                            temp1[REPOSITORY_UUID_KEY] = element.GetAttribute(REPOSITORY_UUID_KEY);
                            repoMap.Add(temp1);
                        }
                    }
                }
                return repoMap;
            }
            return null;
        }
    }
}
