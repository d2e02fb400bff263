using com.ibm.team.repository;

namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>A workspace or stream offered as a flow target by the workspace/stream search wizard.</summary>
    public interface IFlowTargetCandidate
    {
        Workspace Workspace { get; }
    }
}
