/*
 * Numbered choices for which contributor field a search covers, including all fields at once.
 */
namespace com.ibm.team.process.common
{
    public enum ContributorSearchField
    {
        NAME = 0,
        USER_ID = 1,
        EMAIL_ID = 2,
        ALL_FIELDS = 3,
    }
}
