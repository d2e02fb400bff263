using System;
using System.ComponentModel;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// One change set row in search results and work item change set lists. A refresh replaces
    /// the DTO and the shown values of an existing row, so the shown values notify their change.
    /// Here because this namespace is the one all its callers (the search results of
    /// com.ibm.team.filesystem.ui, the work item change sets of com.ibm.team.scm.workitem) import.
    /// </summary>
    public class ChangesetViewObject : ISearchResultObject, INotifyPropertyChanged
    {
        /// <summary>Which work item icon the row shows: none, one, or several linked work items.</summary>
        public enum IconType { NO_CHANGESET, SINGLE_WORKITEM, MULTI_WORKITEM }

        private Value dto;
        private readonly string repoURL;
        private IconType icon;
        private string comment;
        private string plannedForName;
        private Uri plannedForNameImage;
        private string plannedForNameImageToolTip;

        public event PropertyChangedEventHandler PropertyChanged;

        public ChangesetViewObject(ChangeSetSyncDTO dto, string repoURL, string changeSetId, IconType iconType)
        {
            this.dto = dto;
            this.repoURL = repoURL;
            ChangeSetID = changeSetId;
            icon = iconType;
        }

        public string ObjectType { get { return "ChangeSet"; } }

        public string FontStyle { get { return "Normal"; } }

        public Value DTO
        {
            get { return dto; }
            set { dto = value; OnPropertyChanged("DTO"); }
        }

        public string RepositoryURL { get { return repoURL; } }

        public string ChangeSetID { get; private set; }

        /// <summary>The workspace the change set was found in; null when the search had none.</summary>
        public string WorkspaceItemId { get; set; }

        public IconType Icon { get { return icon; } }

        public void SetIcon(IconType iconType)
        {
            icon = iconType;
            OnPropertyChanged("Icon");
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; OnPropertyChanged("Comment"); }
        }

        public string Component { get; set; }

        public string Creator { get; set; }

        public long LastChangeDate { get; set; }

        public string PlannedForName
        {
            get { return plannedForName; }
            set { plannedForName = value; OnPropertyChanged("PlannedForName"); }
        }

        public Uri PlannedForNameImage
        {
            get { return plannedForNameImage; }
            set { plannedForNameImage = value; OnPropertyChanged("PlannedForNameImage"); }
        }

        public string PlannedForNameImageToolTip
        {
            get { return plannedForNameImageToolTip; }
            set { plannedForNameImageToolTip = value; OnPropertyChanged("PlannedForNameImageToolTip"); }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
