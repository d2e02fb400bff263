/*
 * Describes one lock: a workspace and component, a versionable item, a contributor id and a source
 * workspace; unlockComponentHierarchy is a plain Boolean, false by default.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnlock")]
    public class ParmsUnlock : IParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public String componentItemId;
        public Boolean unlockComponentHierarchy;
        public ParmsVersionable versionable;
        public String contributorItemId;
        public ParmsWorkspace sourceWorkspace;
    }
}
