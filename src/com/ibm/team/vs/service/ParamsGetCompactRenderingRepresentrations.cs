/*
 * Request parameters holding the URIs to fetch compact renderings for.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParamsGetCompactRenderingRepresentrations : IParameterWrapper
    {
        public string[] uri;
    }
}
