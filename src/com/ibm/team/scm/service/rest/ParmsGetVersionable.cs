/*
 * Parameter object with workspace, component, path and oid fields; it is a separate type from
 * common.rest's ParmsGetVersionable.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetVersionable : IParameterWrapper {
        public string workspaceItemId;
        public string componentItemId;
        public string path;
        public string oid;
    }
}
