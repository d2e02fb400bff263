using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    /// <summary>
    /// The compile results of one compile contribution of a build (one component): its counts
    /// and its packages with their sources.
    /// </summary>
    public class CompileComponentWrapper
    {
        public CompileComponentWrapper()
        {
            PackageWrappers = new List<CompilePackageWrapper>();
        }

        public string ItemId { get; set; }
        public string ComponentName { get; set; }
        public string Label { get; set; }
        public int ErrorCount { get; set; }
        public int WarningCount { get; set; }
        public List<CompilePackageWrapper> PackageWrappers { get; private set; }
    }
}
