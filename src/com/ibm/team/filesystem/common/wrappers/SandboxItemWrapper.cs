using System.IO;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A file or folder of a sandbox on disk, with what is known of its share: the repository,
    /// workspace (or stream) and component it is loaded from, its item and state, whether it is
    /// ignored, locked or a symbolic link. The share details are filled in after construction.
    /// </summary>
    public class SandboxItemWrapper : Wrapper
    {
        public SandboxItemWrapper(FileSystemInfo handle)
        {
            AssertNotNull("handle", handle);
            Handle = handle;
        }

        /// <summary>The file or folder on disk.</summary>
        public FileSystemInfo Handle { get; private set; }

        public string FullName
        {
            get { return Handle.FullName; }
        }

        public bool IsFile
        {
            get { return Handle is FileInfo; }
        }

        /// <summary>The repository of the share, once known; null otherwise.</summary>
        public ITeamRepository Repository { get; set; }

        public override string RepositoryURL
        {
            get { return Repository != null ? Repository.ConnectionInfo.RepositoryURI : null; }
        }

        public bool IsShared { get; set; }
        public bool IsIgnored { get; set; }
        public bool IsLocked { get; set; }
        public bool IsSymLink { get; set; }
        public bool HasSymlinkParent { get; set; }
        public string ComponentItemId { get; set; }
        public string ComponentName { get; set; }
        public string ContextItemId { get; set; }
        public string ContextName { get; set; }
        public bool IsWorkspaceContext { get; set; }
        public string ShareRoot { get; set; }
        public string FileId { get; set; }
        public string StateId { get; set; }
    }
}
