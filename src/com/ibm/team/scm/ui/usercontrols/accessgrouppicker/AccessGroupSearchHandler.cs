/*
 * Searches a repository for access groups whose names match user text and returns them as
 * AccessGroupItem lists sorted by name. PerformSearch is the entry point: it opens a progress
 * task, skips the server when the text is empty, and hands a sub-monitor to
 * PerformRepositorySearch. That method widens the text into a wildcard pattern, calls the SCM
 * client and wraps each returned group. A failure during the query is logged rather than thrown,
 * so the caller gets the list as filled so far. GetAccessGroup separately appends one list onto
 * another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    class AccessGroupSearchHandler
    {
        private const String STAR = "*";
        private const String QUESTION = "?";

        private ScmClient scmClient = ScmClient.DefaultInstance;

        /// <summary>
        /// The repository search gets 75 of the 100 progress units. Null or empty text returns a
        /// new empty list without contacting the server.
        /// </summary>
        public List<AccessGroupItem> PerformSearch(String searchText, ITeamRepository repository,
            IProgressMonitor monitor)
        {
            /* start off by doing repo search */

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_ACCESS_GROUPS, 100);
            try
            {
                List<AccessGroupItem> reposiotoryMatches = new List<AccessGroupItem>();

                if (searchText != null && !String.IsNullOrEmpty(searchText))
                {
                    PerformRepositorySearch(searchText, repository, reposiotoryMatches,
                        new SubProgressMonitor(monitor, 75));
                }

                return reposiotoryMatches;
            }

            finally
            {
                monitor.Done();
            }
        }

        private List<AccessGroupItem> PerformRepositorySearch(String searchText, ITeamRepository repository,
            List<AccessGroupItem> repositoryMatches, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_ACCESS_GROUPS, 100);
            monitor.Worked(10);

            try
            {
                searchText = (searchText == null) ? String.Empty : searchText;

                // Unless the user already put a '*' anywhere or ended with '?', a trailing '*'
                // turns the query into a prefix match. For example, "dev" becomes "dev*", while
                // "d*v" and "dev?" are sent unchanged.
                if (!searchText.Contains(STAR) && !searchText.EndsWith(QUESTION))
                {
                    searchText = searchText + STAR;
                }

                // Query for access groups using a REST API
                ScmAccessGroupList scmAccessGroupList = scmClient.GetAccessGroups(repository, null, searchText, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);

                // A null response, a null array or an empty array adds nothing and skips sorting.
                if (scmAccessGroupList != null && scmAccessGroupList.AccessGroups != null && scmAccessGroupList.AccessGroups.Length > 0)
                {
                    foreach (ScmAccessGroup matchingAccessGroup in scmAccessGroupList.AccessGroups)
                    {
                        // Every item records the URI of the connection that was searched,
                        // alongside the group's context id and name.
                        repositoryMatches.Add(new AccessGroupItem(new BasicAccessGroupDetails(matchingAccessGroup.GroupContextId, repository.ConnectionInfo.RepositoryURI, matchingAccessGroup.Name)));                        
                    }

                    SortItems(repositoryMatches);
                }

                return repositoryMatches;
            }
            catch (Exception e)
            {
                // Items added before the failure stay in the returned list.
                RTCTrace.Msg(TraceLevel.Error, "Error fetching access groups in access group picker " + e);
                return repositoryMatches;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Sorts the list in place by each item's Name.
        /// </summary>
        private static void SortItems(List<AccessGroupItem> itemsCollection)
        {
            itemsCollection.Sort(delegate(AccessGroupItem p1, AccessGroupItem p2)
                                     {
                                         return p1.Name.CompareTo(p2.Name);
                                     }
            );
         
        }


        /// <summary>
        /// Appends every item of itemsCollection to allAccessGroups and returns that same list. A
        /// null itemsCollection leaves it unchanged.
        /// </summary>
        public List<AccessGroupItem> GetAccessGroup(List<AccessGroupItem>itemsCollection, List<AccessGroupItem> allAccessGroups)
        {
            AccessGroupItem accessGroupItem = AccessGroupPickerConstants.DUMMY_ACCESS_GROUP;
            
            if ( itemsCollection != null)
            {

                foreach (AccessGroupItem accessGroup in itemsCollection)
                {
                    allAccessGroups.Add(accessGroup);  

                }
           
            }
            return allAccessGroups;
        }
    }
}
