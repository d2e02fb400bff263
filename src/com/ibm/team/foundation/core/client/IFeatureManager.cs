namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Which optional features the host turns on; the host sets one in ClientEnvironment.
    /// </summary>
    public interface IFeatureManager
    {
        bool IsMultiFlowTargetEnabled();
    }
}
