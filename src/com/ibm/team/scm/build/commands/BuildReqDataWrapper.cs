/*
 * Pairs a build definition with the settings of one build request. The repository URL and
 * definition id are not stored: they are read from the wrapped definition each time. The
 * personal-build flag and the lists of added or changed and removed properties are set by callers.
 */
using com.ibm.team.build.client.wrappers;

using System.Collections.Generic;


namespace com.ibm.team.scm.build.commands
{    
    /// <summary>
    /// BuildReqDataWrapper
    /// </summary>
    class BuildReqDataWrapper
    {
        public BuildDefinitionWrapper Wrapper
        {
            get; set;
        }

        /// <summary>
        /// Reads through Wrapper on every access, so Wrapper must be non-null when this is read.
        /// </summary>
        public string RepoURL
        {
            get
            {
                return Wrapper.RepositoryURL;
            }
        }

        public string DefintionID
        {
            get
            {
                return Wrapper.Id;
            }
        }

        public bool PersonalBuild
        {
            get; set;
        }

        public List<BuildPropertyData> NewModifiedProperties
        {
            get; set;
        }

        public List<BuildPropertyData> RemovedProperties
        {
            get; set;
        }

        public BuildReqDataWrapper(BuildDefinitionWrapper wrapper)
        {
            Wrapper = wrapper;
        }
    }
}
