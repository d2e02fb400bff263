/*
 * Selection kinds STREAM, WORKSPACE and COMMON for choosing a change flow target.
 */
namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public enum SelectionType
    {
        STREAM,
        WORKSPACE,
        COMMON
    }
}
