using System;

namespace com.ibm.team.scm.ui.gc
{
    /// <summary>
    /// A global configuration picked for a sandbox: its location URI and display name.
    /// </summary>
    public class GlobalContext
    {
        public GlobalContext(string sandboxPath, string locationUri, string name)
        {
            SandboxPath = sandboxPath;
            LocationUri = locationUri;
            Name = name;
        }

        public string SandboxPath { get; private set; }

        public string LocationUri { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The same configuration for the same sandbox; the name is only its label.
        /// </summary>
        public bool IsEqual(GlobalContext other)
        {
            if (other == null)
                return false;
            return string.Equals(LocationUri, other.LocationUri, StringComparison.Ordinal)
                && string.Equals(SandboxPath, other.SandboxPath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
