/*
 * History parameters: workspace and component ids plus oid, last, first and n, with every one
 * typed as a string.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetHistory : IParameterWrapper {
        public string workspaceItemId;
        public string componentItemId;
        public string oid;
        public string last;
        public string first;
        public string n;
    }
}
