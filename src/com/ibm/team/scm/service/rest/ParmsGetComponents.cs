/*
 * Parameter object carrying one owner id; it is a separate type from the common.rest
 * ParmsGetComponents.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetComponents : IParameterWrapper {
        public string ownerItemId;
    }
}
