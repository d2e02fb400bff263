/*
 * Turns change set links selected in a work item editor into change set menu items. For each
 * selected LinkElementWrapper whose link type equals CS_LINK, CreateMenuItems builds a minimal
 * ChangeSetWrapper from the link's repository URL and item id. If the parent view is a
 * CustomTreeView, ContextMenuHelper then contributes the change set items straight into that
 * view's context menu, not into the result collection.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.ibm.team.scm.workitem.menucontributions
{
    class WorkItemEditorLinkElementContribution : MenuContributionExtension
    {
        private const string CS_LINK = "com.ibm.team.filesystem.workitems.change_set";
        private const string CS_TOKEN = "changeSetItemId";
        private const string WS_TOKEN = "workspace";

        public WorkItemEditorLinkElementContribution()
            : base(typeof(LinkElementWrapper))
        {

        }

        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {

            if (selection.AreAllOfType(typeof(LinkElementWrapper)))
            {
                List<ChangeSetWrapper> changesetWrapperList = new List<ChangeSetWrapper>(1);
                foreach (LinkElementWrapper wrapper in selection.SelectedElements)
                {
                    // Links of any other type are ignored, so a selection with no change set links
                    // contributes nothing.
                    if (CS_LINK.Equals(wrapper.LinkType))
                    {       
                        // Only the repository URL and item id come from the link; the other fields
                        // are empty or null, with the link context and the work item editor view
                        // hint. Because of that hint, contributions that keep only workspace
                        // change history wrappers, such as the review submission one, skip these
                        // wrappers.
                        changesetWrapperList.Add(new ChangeSetWrapper(wrapper.RepositoryURL, null, null, "", wrapper.ItemId,
                            "", null, "", "", null, WrapperContext.WORK_ITEM_LINK, new List<WorkItemDataInChangeset>()) { ViewHint = WrapperViewContext.WORK_ITEM_EDITOR });
                    }
                }

                try
                {
                    // Any failure while contributing is traced and swallowed.
                    if ((selection.ParentView is CustomTreeView) && changesetWrapperList.Count > 0)
                    {
                        ContextMenuHelper.ContributeItemsToContextMenu(
                            Selection.Create(selection.ParentView, changesetWrapperList), ((CustomTreeView)selection.ParentView).ContextMenu);
                    }
                }
                catch (Exception ex)
                {
                    RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, ex.Message);
                }
            }
        }

    }
}
