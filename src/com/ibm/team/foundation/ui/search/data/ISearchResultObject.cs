using com.ibm.team.repository.dtos;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// One row of search results: what kind of object it is ("ChangeSet", "Snapshot"…), the
    /// object itself (DTO), the repository it comes from and the font style its row is shown in.
    /// </summary>
    public interface ISearchResultObject
    {
        string ObjectType { get; }

        Value DTO { get; }

        string RepositoryURL { get; }

        string FontStyle { get; }
    }
}
