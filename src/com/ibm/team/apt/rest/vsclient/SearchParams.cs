using com.ibm.team.foundation.dtos;

namespace com.ibm.team.apt.rest.vsclient
{
    /// <summary>
    /// A plan search: at most maxResults plans of the project area, optionally related to an item
    /// (relationshipType names how), matching keywords, current plans only, with or without
    /// backlogs.
    /// </summary>
    public class SearchParams : IParameterWrapper
    {
        public int maxResults;

        public string projectAreaId;

        public string relationshipType;

        public string relatedItemId;

        public string keywords;

        public bool currentOnly;

        public bool includeBacklog;
    }
}
