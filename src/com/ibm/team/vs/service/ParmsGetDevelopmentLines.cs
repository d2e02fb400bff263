/*
 * Request parameters naming a project area by uuid and saying whether archived lines are included.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetDevelopmentLines : IParameterWrapper
    {
        public string uuid;

        public bool includeArchived;
    }
}
