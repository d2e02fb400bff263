namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A change inside a port (a pending patch) as the ports view shows it;
    /// PortChangeDetailArtifact carries it to the operations that act on one change.
    /// </summary>
    public class ChangeDetailWrapper
    {
    }
}
