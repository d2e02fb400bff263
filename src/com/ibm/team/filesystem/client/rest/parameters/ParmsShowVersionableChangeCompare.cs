using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Asks the daemon to compare the changes of a versionable of a workspace component (three-way
    /// when asked), or one of its property changes.
    /// </summary>
    public class ParmsShowVersionableChangeCompare : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public string componentId;
        public string versionableId;
        public string name;
        public ParmsExternalTool externalTool;
        public string compareProperties;
        public bool useThreeWayCompare;

        /// <summary>One property change of a versionable of a workspace component.</summary>
        public class ParmsShowPropertyChangeDetailCompare : IParameterWrapper
        {
            public ParmsWorkspace workspace;
            public string componentId;
            public string versionableId;
            public string propertyChangeDetailId;
        }
    }
}
