/*
 * Lists results of parsing a repository entry, from INVALID_URI=0 to NO_ERROR=3.
 */
namespace com.ibm.team.repository.common
{
    public enum RepositoryParseResult
    {
        INVALID_URI, INVALID_HOST_PART, USER_READONLY, NO_ERROR
    }
}
