/*
 * Carries only the item ids of the containers to fetch.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsFetchContainers : IParameterWrapper
    {
        public string[] itemIds;
    }
}
