using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.rest
{
    /// <summary>File states (item id and state id, pairwise) whose stored content is asked about.</summary>
    public class ParmsContentStatus : IParameterWrapper
    {
        public string[] fileItemId;

        public string[] fileItemStateId;
    }
}
