using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Asks the daemon to compare two states of a versionable in the repository (before and after,
    /// each with a path hint and a label suffix), in the compare editor or an external tool.
    /// </summary>
    public class ParmsShowItemCompare : IParameterWrapper
    {
        public string repositoryUrl;
        public string itemId;
        public string versionableItemType;
        public string beforeStateId;
        public string beforePathHint;
        public string beforeLabelSuffix;
        public string afterStateId;
        public string afterPathHint;
        public string afterLabelSuffix;
        public ParmsExternalTool externalTool;
        public string compareProperties;
    }
}
