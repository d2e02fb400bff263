/*
 * Gives a merge's after state, its before states and a NullId value.
 */
namespace com.ibm.team.scm.common
{
    public interface IMergeStates
    {
        string NullId { get; }
        string GetAfterState();
        string[] GetBeforeStates();
    }
}
