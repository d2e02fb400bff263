/*
 * Holds one source file of compile results, and CompileDataProvider turns each entry of its two
 * lists into a leaf under it. The lists are made once and only filled, and nothing here keeps
 * ErrorCount or WarningCount equal to their lengths.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    /// <summary>One compiled source file with its errors and warnings.</summary>
    public class CompileSourceWrapper
    {
        public CompileSourceWrapper()
        {
            ErrorsWrappers = new List<CompileProblemWrapper>();
            WarningsWrappers = new List<CompileProblemWrapper>();
        }

        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int ErrorCount { get; set; }
        public int WarningCount { get; set; }
        public List<CompileProblemWrapper> ErrorsWrappers { get; private set; }
        public List<CompileProblemWrapper> WarningsWrappers { get; private set; }
    }
}
