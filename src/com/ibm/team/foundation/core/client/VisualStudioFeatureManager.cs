namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Features the Visual Studio client has: flows to several targets (pending changes then
    /// offers "show all targets").
    /// </summary>
    public class VisualStudioFeatureManager : IFeatureManager
    {
        public bool IsMultiFlowTargetEnabled()
        {
            return true;
        }
    }
}
