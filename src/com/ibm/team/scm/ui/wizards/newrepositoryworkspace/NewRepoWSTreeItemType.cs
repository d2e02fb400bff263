/*
 * Tree node kinds: PROJECTAREA, STREAM, COMPONENT and DUMMY.
 */
namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public enum NewRepoWSTreeItemType
    {
        PROJECTAREA,
        STREAM,
        COMPONENT,
        DUMMY
    }
}
