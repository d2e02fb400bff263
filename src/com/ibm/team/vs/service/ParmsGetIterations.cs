/*
 * Request parameters naming an area by uuid and saying whether archived iterations are included.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetIterations : IParameterWrapper
    {
        public string uuid;

        public bool includeArchived;
    }
}
