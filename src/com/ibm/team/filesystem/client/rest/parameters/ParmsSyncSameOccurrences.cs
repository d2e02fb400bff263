/*
 * Parameter object carrying only a nullable integer id, which stays null until set.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncSameOccurrences")]
    public class ParmsSyncSameOccurrences : IValidatingParameterWrapper
    {
        public int? id;
    }
}
