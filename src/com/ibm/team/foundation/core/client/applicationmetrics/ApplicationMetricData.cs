namespace com.ibm.team.foundation.core.client.applicationmetrics
{
    /// <summary>
    /// Data of one application metric. Only named by an alias in ShareDisconnectUtility;
    /// no code reads a member, so none are written.
    /// </summary>
    public class ApplicationMetricData
    {
        /// <summary>How a metered UI action ended.</summary>
        public enum Disposition
        {
        }
    }
}
