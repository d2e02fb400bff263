using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// A component row of a search result list: the component's DTO (an ScmComponent) and the
    /// repository it was found in; Name is the component's name.
    /// </summary>
    public class ComponentViewObject : ISearchResultObject
    {
        public ComponentViewObject(Value dto, string repositoryURL)
        {
            DTO = dto;
            RepositoryURL = repositoryURL;
        }

        public string ObjectType
        {
            get { return "Component"; }
        }

        public Value DTO { get; private set; }

        public string RepositoryURL { get; private set; }

        public string FontStyle
        {
            get { return "Normal"; }
        }

        public string Name
        {
            get
            {
                ScmComponent component = DTO as ScmComponent;
                return component == null ? string.Empty : component.Name;
            }
        }
    }
}
