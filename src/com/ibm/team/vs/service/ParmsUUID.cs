/*
 * Request parameters carrying a single uuid that identifies an item.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsUUID : IParameterWrapper
    {
        public string uuid;
    }
}
