using com.ibm.team.repository.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// A workspace or stream row of a search result list: its DTO (an ScmWorkspace), the
    /// repository it was found in and whether it is a stream; Name is its name.
    /// </summary>
    public class WorksapceStreamViewObject : ISearchResultObject
    {
        public WorksapceStreamViewObject(Value dto, string repositoryURL, bool isStream)
        {
            DTO = dto;
            RepositoryURL = repositoryURL;
            IsStream = isStream;
        }

        public string ObjectType
        {
            get { return IsStream ? "Stream" : "Workspace"; }
        }

        public Value DTO { get; private set; }

        public string RepositoryURL { get; private set; }

        public string FontStyle
        {
            get { return "Normal"; }
        }

        public bool IsStream { get; private set; }

        public string Name
        {
            get
            {
                ScmWorkspace workspace = DTO as ScmWorkspace;
                return workspace == null ? string.Empty : workspace.Name;
            }
        }
    }
}
