/*
 * Presents work-item contributions as a named view object whose WorkItemsList holds one link per
 * contribution wrapper, filled once at construction.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.data
{
    public class WorkItemViewObject : BuildContributionViewObject
    {

        /// <summary>
        /// Initialized before the constructor body runs, so UpdateUrlItems receives a list to
        /// append to.
        /// </summary>
        public List<URLItem> WorkItemsList = new List<URLItem>();

        public WorkItemViewObject(String name, String value, String type, List<BuildResultContributionWrapper> workItemWrappers, ClickHandler handler)
            : base(workItemWrappers, handler, type, BuildContributionViewObjectStatus.None)
        {
            Name = name;
            Value = value;
            UpdateUrlItems(WorkItemsList, workItemWrappers);
        }


        private static void UpdateUrlItems(List<URLItem> items, List<BuildResultContributionWrapper> wrappers)
        {

            // A null wrapper list leaves WorkItemsList empty.
            if (wrappers == null || items == null)
            {
                return;
            }

            foreach (BuildResultContributionWrapper brWrapper in wrappers)
            {
                string contributionUri = brWrapper.GetUrlPropVal();

                // Each link carries the wrapper label and URL property, with no click handler.
                URLItem item = new URLItem(brWrapper.Label, contributionUri, null, URLType.GeneralURI);
                items.Add(item);
            }
        }
    }
}
