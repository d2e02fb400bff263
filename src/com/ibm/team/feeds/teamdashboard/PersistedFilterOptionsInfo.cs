using System;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Represents the filter info in a form that can be serialized
    /// </summary>
    public class PersistedFilterOptionsInfo
    {
        /// <summary>
        /// Create a new persisted filter info, with the filter type, id and status.
        /// </summary>
        public PersistedFilterOptionsInfo(string id, string type, string status)
        {
            Type = type;
            Id = id;
            // Any status other than "true" in any letter case, including null, empty or "yes",
            // leaves the filter disabled.
            Status = false; 
            if (!string.IsNullOrEmpty(status) && status.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                Status = true;
            }
        }

        /// <summary>
        /// This property contains the filter type
        /// </summary>
        public string Type { get; private set; }
    
        /// <summary>
        /// This property contains the id of a filter
        /// </summary>
        public string Id { get; private set; }
        
        /// <summary>
        /// This property returns the status of a filter
        /// </summary>
        public bool Status { get; private set; }
    }
}
