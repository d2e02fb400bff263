/*
 * Request parameters naming a user by item id and by user id.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetProcessAreasForUser : IParameterWrapper
    {
        public string itemId;

        public string userId;
    }
}
