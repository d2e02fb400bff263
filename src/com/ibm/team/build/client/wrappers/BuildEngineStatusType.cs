namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// The state of a build engine as its status record tells it: active, inactive, stopping, or
    /// needing attention (not heard from within its contact interval).
    /// </summary>
    public enum BuildEngineStatusType
    {
        ACTIVE,
        INACTIVE,
        STOPPING,
        ATTENTION_WARNING
    }
}
