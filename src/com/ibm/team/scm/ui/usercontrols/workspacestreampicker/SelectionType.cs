/*
 * Selection kinds for the picker: STREAM, WORKSPACE and COMMON.
 */
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public enum SelectionType
    {
        STREAM,
        WORKSPACE,
        COMMON
    }
}
