using System;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.common.searchdata
{
    /// <summary>
    /// A baseline found by a baseline search, as the result list shows it: the search fills its
    /// id, name, component, comment, creator, dates and the baseline item; the DTO and component
    /// wrapper are what a drag or an open works on.
    /// </summary>
    public class BaselineViewObject : ISearchResultObject
    {
        public ComponentWrapper compWrapper;
        public string itemId;
        public com.ibm.team.scm.Baseline baselineItem;

        private Value dto;
        private readonly string repoURL;

        public BaselineViewObject(Value dto, ComponentWrapper compWrapper, string repoURL)
        {
            this.dto = dto;
            this.compWrapper = compWrapper;
            this.repoURL = repoURL;
        }

        public string FontStyle { get { return "Normal"; } }

        public string ObjectType { get { return "Baseline"; } }

        public Value DTO
        {
            get { return dto; }
            set { dto = value; }
        }

        public string RepositoryURL
        {
            get { return repoURL; }
        }

        public int BaselineId { get; set; }

        public string BaselineName { get; set; }

        public string Component { get; set; }

        public string Description { get; set; }

        public string Creator { get; set; }

        public string AddedBy { get; set; }

        public long DateAdded { get; set; }

        public long DateModified { get; set; }

        /// <summary>The name, with the comment when there is one (as snapshots show theirs).</summary>
        public string DisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(Description))
                {
                    return String.Format(SCMUILibraryResources.BaselineDisplayNameComment, BaselineName, Description);
                }
                return BaselineName;
            }
        }
    }
}
