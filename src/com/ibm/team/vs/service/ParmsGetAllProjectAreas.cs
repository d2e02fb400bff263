/*
 * Request parameters for listing project areas, with archive filtering and a name filter.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetAllProjectAreas : IParameterWrapper
    {
        public bool hideArchivedProjects;

        public bool onlyArchivedProjects;

        public string nameFilter;
    }
}
