using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.@internal.rest
{
    /// <summary>The file item and state whose stored content is asked for.</summary>
    public class ParmsGetContentForFileState : IParameterWrapper
    {
        public string itemId;

        public string stateId;
    }
}
