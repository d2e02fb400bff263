using System;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// A failure of the client's own foundation code (preferences, caches).
    /// </summary>
    public class TeamFoundationException : Exception
    {
        public TeamFoundationException(string message) : base(message)
        {
        }
    }
}
