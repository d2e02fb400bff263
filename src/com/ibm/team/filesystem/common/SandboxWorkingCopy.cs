/*
 * Wraps a sandbox name with a last-used timestamp kept as a string, and it reports no repository
 * URL.
 */
using System;

namespace com.ibm.team.filesystem.common
{
    using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
    public class SandboxWorkingCopy : Wrapper
    {
        public String DisplayName { get; private set; }
        public SandboxWorkingCopy(String sandboxName)
        {
            this.DisplayName = sandboxName;
            // Stores the current UTC time as the long from DateTime.ToBinary, written as a decimal
            // string, so that DateTime.FromBinary on the parsed long restores it.
            LastUsedTime = DateTime.UtcNow.ToBinary().ToString();
        }

        /// <summary>
        /// Takes a saved timestamp string as given, without checking its format.
        /// </summary>
        public SandboxWorkingCopy(String sandboxName, String lastUsed)
        {
            this.DisplayName = sandboxName;
            LastUsedTime = lastUsed;
        }

        private String lastUsedTime; // Value returned by DateTime.UtcNow.ToBinary
        public String LastUsedTime
        {
            get { return lastUsedTime; }
            set { lastUsedTime = value; }
        }

        public override String RepositoryURL
        {
            get { return null; }
        }
    }
}
