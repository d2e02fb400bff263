/*
 * Declares an empty menu contribution class with no members or base type.
 */
namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class WorkItemMenuContribution
    {
    }
}
