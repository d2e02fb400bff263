using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// A node of the locate-change-set result tree: what it shows (a stream, workspace, folder,
    /// work item or change set), the object behind it and the repository it comes from.
    /// </summary>
    public class ResultViewTreeItem : TreeItem, ISearchResultObject
    {
        private bool expanded;

        public ResultViewTreeItem(string name, ResultTreeItemType type, ResultViewTreeItem parent, object handle, string repositoryUrl)
            : base(name, null, parent, handle)
        {
            Type = type;
            RepositoryUrl = repositoryUrl;
        }

        public ResultTreeItemType Type { get; private set; }

        public string RepositoryUrl { get; private set; }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; OnPropertyChanged("Expanded"); }
        }

        /// <summary>
        /// What menus act on for this node: a work item node gives its work item; other nodes
        /// give none.
        /// </summary>
        public Wrapper Wrapper
        {
            get
            {
                HierarchyWorkItemDTO workItem = Handle as HierarchyWorkItemDTO;
                return Type == ResultTreeItemType.WORKITEM && workItem != null
                    ? new WorkItemWrapper(RepositoryUrl, workItem.ItemId, workItem.Summary, workItem.Id)
                    : null;
            }
        }

        public string ObjectType
        {
            get { return Type.ToString(); }
        }

        public Value DTO
        {
            get { return Handle as Value; }
        }

        public string RepositoryURL
        {
            get { return RepositoryUrl; }
        }

        public string FontStyle
        {
            get { return "Normal"; }
        }
    }
}
