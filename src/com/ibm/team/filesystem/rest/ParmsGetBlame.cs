using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.rest
{
    /// <summary>
    /// The file whose lines are traced to change sets, in a workspace (with its component) or in a
    /// baseline.
    /// </summary>
    public class ParmsGetBlame : IParameterWrapper
    {
        public string fileItemId;

        public string workspaceItemId;

        public string componentItemId;

        public string baselineItemId;
    }
}
