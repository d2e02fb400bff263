/*
 * Kinds of nodes a merge history can contain.
 */
namespace com.ibm.team.scm.ui.historyview.merges
{
    public enum NodeType { BEFORE, AFTER, MERGE, UNDO, DELETE, ADDITION, RENAME, MOVE };
}
