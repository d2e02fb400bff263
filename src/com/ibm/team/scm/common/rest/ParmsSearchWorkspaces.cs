/*
 * Arguments for getSearchWorkspaces: name and owner filters, each paired with a kind string, flow
 * filters, four owner and read scope arrays, modified-time bounds and a result size. Unset numbers
 * stay 0 and unset flags stay false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsSearchWorkspaces : IParameterWrapper {
        public string workspaceName;
        public string workspaceNameKind;
        public string ownerName;
        public string ownerNameKind;
        public bool unionOwnerAndWorkspaceName;
        public string workspaceKind;
        public string flowFilterItemId;
        public string flowType;
        public string[] ownerType;
        public string[] ownerItemId;
        public string[] readScopeType;
        public string[] readScopeContextId;
        public long modifiedBefore;
        public long modifiedAfter;
        public int maxResultSize;
        public bool includeReadScope;
    }
}
