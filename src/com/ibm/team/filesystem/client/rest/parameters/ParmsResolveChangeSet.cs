/*
 * Holds a context plus nullable flags choosing what to include, such as folders, changes,
 * subcomponent ids, links and unchanged files; a null flag means the caller left it unset.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet")]
    public class ParmsResolveChangeSet : IParameterWrapper
    {
        public ParmsContext context;
        public Boolean? includeFoldersInChangeLists;
        public Boolean? includeChanges;
        public Boolean? skipSubcomponentInfoFile;
        public Boolean? includeSubComponentIds;
        public Boolean? includeOslcLinks;
        public Boolean? includeUnchangedFiles;
    }
}
