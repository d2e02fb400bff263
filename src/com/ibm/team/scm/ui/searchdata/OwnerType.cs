/*
 * Owner kinds for search data, adding WORKSPACE and STREAM to the area kinds.
 */
namespace com.ibm.team.scm.ui.searchdata
{
    public enum OwnerType
    {
        UNKNOWN,
        CONTRIBUTOR,
        PROJECT_AREA,
        TEAM_AREA,
        WORKSPACE,
        STREAM
    }
}
