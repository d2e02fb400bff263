/*
 * Request parameters listing the project-area ids and team-area ids to look up.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetProcessAreas : IParameterWrapper
    {
        public string[] projectAreaIds;

        public string[] teamAreaIds;
    }
}
