/*
 * Tree node kinds for loading: PROJECT_AREA, STREAM, COMPONENT and FOLDER.
 */
namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public enum LoadRepoWSTreeItemType
    {
        PROJECT_AREA,
        STREAM,
        COMPONENT,
        FOLDER   
    }
}
