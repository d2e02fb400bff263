using System.Collections.Generic;
using com.ibm.team.build.client.wrappers.compilation;

namespace com.ibm.team.build.data
{
    /// <summary>The compile results the compile tab shows: the result's compile contributions.</summary>
    public sealed class CompileContributionViewObject
    {
        public List<CompileComponentWrapper> contributionWrappers;

        public CompileContributionViewObject(List<CompileComponentWrapper> wrappers)
        {
            contributionWrappers = wrappers ?? new List<CompileComponentWrapper>();
        }
    }
}
