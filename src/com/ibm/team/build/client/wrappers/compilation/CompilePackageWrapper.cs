/*
 * Holds one package of compile results, whose sub-packages nest to any depth and are walked
 * recursively by CompileDataProvider. Both lists are made once in the constructor and can only be
 * filled afterwards, since their setters are private, while the counts are set apart from them.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    /// <summary>One compiled package: its name, counts, sources and sub-packages.</summary>
    public class CompilePackageWrapper
    {
        public CompilePackageWrapper()
        {
            SourceWrappers = new List<CompileSourceWrapper>();
            SubPackageWrappers = new List<CompilePackageWrapper>();
        }

        public string ItemId { get; set; }
        public string PackageName { get; set; }
        public int ErrorCount { get; set; }
        public int WarningCount { get; set; }
        public List<CompileSourceWrapper> SourceWrappers { get; private set; }
        public List<CompilePackageWrapper> SubPackageWrappers { get; private set; }
    }
}
