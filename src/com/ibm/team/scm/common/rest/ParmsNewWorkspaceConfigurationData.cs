/*
 * Arguments for getNewWorkspaceConfigurationData: a single stream id.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    public class ParmsNewWorkspaceConfigurationData : IParameterWrapper {
        public String streamItemId;
    }
}
