using System;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// A change set row of a search result list: the change set's DTO, repository and id, the
    /// texts shown (comment, component, creator, date, planned for) and its icon, which tells
    /// whether it is linked to no, one or several work items.
    /// </summary>
    public class ChangesetViewObject : ISearchResultObject
    {
        /// <summary>The icon of a change set by its work item links.</summary>
        public enum IconType
        {
            NO_CHANGESET,
            SINGLE_WORKITEM,
            MULTI_WORKITEM
        }

        public ChangesetViewObject(Value dto, string repositoryURL, string changeSetId, IconType iconType)
        {
            DTO = dto;
            RepositoryURL = repositoryURL;
            ChangeSetID = changeSetId;
            SetIcon(iconType);
        }

        public string ObjectType
        {
            get { return "ChangeSet"; }
        }

        public Value DTO { get; set; }

        public string RepositoryURL { get; private set; }

        public string FontStyle
        {
            get { return "Normal"; }
        }

        public string ChangeSetID { get; private set; }

        /// <summary>The workspace the change set was found in; null when the search had none.</summary>
        public string WorkspaceItemId { get; set; }

        public string Comment { get; set; }

        public string Component { get; set; }

        public string Creator { get; set; }

        /// <summary>The last change, in milliseconds since 1970 (UTC) as the server gives it.</summary>
        public long LastChangeDate { get; set; }

        public string PlannedForName { get; set; }

        public Uri PlannedForNameImage { get; set; }

        public string PlannedForNameImageToolTip { get; set; }

        public IconType Icon { get; private set; }

        public void SetIcon(IconType iconType)
        {
            Icon = iconType;
        }
    }
}
