/*
 * Arguments for postGetWorkspaces: workspace ids and two skip flags that default to false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetWorkspaces : IParameterWrapper {
        public string[] workspaceItemIds;
        public bool skipInaccessible;
        public bool skipNotFound;
    }
}
