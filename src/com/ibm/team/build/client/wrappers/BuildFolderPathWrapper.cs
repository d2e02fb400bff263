using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build folder with the folders above it, nearest parent first.
    /// </summary>
    public class BuildFolderPathWrapper
    {
        public BuildFolderPathWrapper(BuildFolderWrapper buildFolder, List<BuildFolderWrapper> ancestors)
        {
            BuildFolder = buildFolder;
            Ancestors = ancestors ?? new List<BuildFolderWrapper>();
        }

        public BuildFolderWrapper BuildFolder { get; private set; }
        public List<BuildFolderWrapper> Ancestors { get; private set; }
    }
}
