using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Asks the daemon to compare a file of the sandbox with a state of it in the repository.
    /// </summary>
    public class ParmsShowLocalChangeCompare : IParameterWrapper
    {
        public string repositoryUrl;
        public string itemId;
        public string stateId;
        public string sandboxPath;
        public string path;
        public string versionableItemType;
        public ParmsExternalTool externalTool;
        public string compareProperties;
    }
}
