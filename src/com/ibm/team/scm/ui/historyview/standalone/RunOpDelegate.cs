/*
 * Parameterless callback type for running an operation.
 */
namespace com.ibm.team.scm.ui.historyview.standalone
{
    public delegate void RunOpDelegate();
}
