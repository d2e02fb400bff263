using com.ibm.team.foundation.dtos;

namespace com.ibm.team.apt.rest.vsclient
{
    /// <summary>
    /// Names the project area whose planning configuration is asked for.
    /// </summary>
    public class GetProjectConfigurationParams : IParameterWrapper
    {
        public string projectAreaId;
    }
}
