/*
 * Flow direction choice: INCOMING, OUTGOING or BOTH.
 */
namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public enum FlowDirectionType
    {
        INCOMING,
        OUTGOING,
        BOTH
    }
}
