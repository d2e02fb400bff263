/*
 * Static helpers that set a tree item's icon and sort order from its TATreeItemType. GetIconUri
 * maps a type to an image file name and resolves it through ProcessImageCollection; for project
 * areas it also checks the handle to choose an archived icon. SetSortAttribute builds the sort key
 * from a one-digit group prefix and the item's name, so root nodes sort in a fixed order. Object
 * types are keyed by name alone. TATreeItem calls both helpers during construction, and calls
 * SetSortAttribute again when its name changes.
 */
using System;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.internalimpl
{
    public class TATreeItemUtil
    {
        /// <summary>
        /// handle is optional and is read only for PROJECT_AREA. Types without their own case,
        /// including DEFAULT, get folder_obj.gif.
        /// </summary>
        public static Uri GetIconUri(TATreeItemType type, Object handle = null)
        {
            // The initial String.Empty is always overwritten, because the switch has a default
            // case.
            String icon = String.Empty;
            switch (type)
            {
                case TATreeItemType.REPOSITORY_CONNECTIONS_ROOT:
                    icon = "external_repos_obj.gif";
                    break;
                case TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT:
                    icon = "repository_rep.gif";
                    break;
                case TATreeItemType.PROJECT_AREA_ROOT:
                    icon = ProcessImageCollection.PROJECT_AREA_ROOT_ICON;
                    break;
                case TATreeItemType.PROJECT_AREA:
                    bool archived = false;
                    // A handle that is null, is not a ProjectAreaWorkingCopy, or has a null DTO
                    // counts as not archived and gets projectarea_obj.gif.
                    if (handle is ProjectAreaWorkingCopy)
                    {
                        ProjectAreaWorkingCopy pawc = handle as ProjectAreaWorkingCopy;
                        if (pawc.DTO != null && pawc.DTO.Archived)
                        {
                            archived = true;
                        }
                    }
                    if (!archived)
                    {
                        icon = "projectarea_obj.gif";
                    }
                    else
                    {
                        icon = "projectarea_archived_obj.gif";
                    }
                    break;
                case TATreeItemType.FAVOURITES_ROOT:
                    icon = "favorites_domain.gif";
                    break;
                case TATreeItemType.FAVOURITES_FOLDER:
                    icon = "favorite_folder.gif";
                    break;
                case TATreeItemType.FAVOURITES_OBJECT:
                    icon = "favorite_dflt.gif";
                    break;
                case TATreeItemType.FEEDS_ROOT:
                    icon = "Feeds.gif";
                    break;
                case TATreeItemType.FEEDS_OBJECT:
                    icon = "feeds_evnt_etern_obj.gif";
                    break;
                case TATreeItemType.MYWORKSPACES_ROOT:
                    icon = "Folder_my_source_control_domain.gif";
                    break;
                case TATreeItemType.MY_TEAM_AREA_ROOT:
                    icon = "myteamareas_obj.gif";
                    break;
                case TATreeItemType.SANDBOX_ROOT:
                    icon = "sandbox-history_obj.gif";
                    break;
                case TATreeItemType.TEAM_AREA_OBJECT:
                    icon = "teamarea_obj.gif";
                    break;
                case TATreeItemType.WORKITEM_HISTORY_ROOT:
                    icon = "historycollectn_obj.gif";
                    break;
                case TATreeItemType.CONTRIBUTOR_OBJECT:
                    icon = "presence_offline.gif";
                    break;
                case TATreeItemType.DEFAULT:
                default:
                    icon = "folder_obj.gif";
                    break;
            }
            // Every type's file name is resolved here, through this one call.
            Uri iconURI = ProcessImageCollection.GetImageUri(icon);
            return iconURI;
        }

        /// <summary>
        /// Group prefixes: repository connections root 1, project area root 2, project area 3,
        /// favourites root 4, feeds root 5, my workspaces root 6, my team areas root 7, work item
        /// history root 8, sandbox root 9. Keys are strings, so a repository connections root named
        /// Repos gets 1Repos and sorts ahead of a feeds root named Feeds, which gets 5Feeds.
        /// </summary>
        public static void SetSortAttribute(TATreeItem taTreeItem)
        {
            switch (taTreeItem.Type)
            {
                case TATreeItemType.REPOSITORY_CONNECTIONS_ROOT:
                    {
                        taTreeItem.GroupOrder = "1";
                        // GroupOrder is set before the concatenation, so the key always carries
                        // the prefix just assigned. A null Name gives a key that is just the
                        // prefix, for example 1.
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT:
                    {
                        // Object types leave GroupOrder untouched, so their key is the bare Name
                        // and is null when Name is null.
                        taTreeItem.SortAttribute = taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.PROJECT_AREA_ROOT:
                    {
                        taTreeItem.GroupOrder = "2";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.PROJECT_AREA:
                    {
                        taTreeItem.GroupOrder = "3";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.FAVOURITES_ROOT:
                    {
                        taTreeItem.GroupOrder = "4";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.FEEDS_ROOT:
                    {
                        taTreeItem.GroupOrder = "5";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.FEEDS_OBJECT:
                    {
                        taTreeItem.SortAttribute = taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.MYWORKSPACES_ROOT:
                    {
                        taTreeItem.GroupOrder = "6";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.MY_TEAM_AREA_ROOT:
                    {
                        taTreeItem.GroupOrder = "7";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.SANDBOX_ROOT:
                    {
                        // The sandbox root takes 9 and work item history takes 8, so the case
                        // order in this switch is not the sort order.
                        taTreeItem.GroupOrder = "9";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.TEAM_AREA_OBJECT:
                    {
                        taTreeItem.SortAttribute = taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.WORKITEM_HISTORY_ROOT:
                    {
                        taTreeItem.GroupOrder = "8";
                        taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    }
                    break;
                case TATreeItemType.CONTRIBUTOR_OBJECT:
                    {
                        taTreeItem.SortAttribute = taTreeItem.Name;
                    }
                    break;
                default:
                    {
                        //this will be sorted after all the ids!!
                        taTreeItem.SortAttribute = taTreeItem.Name;
                    }
                    break;
            }
        }
    }
}
