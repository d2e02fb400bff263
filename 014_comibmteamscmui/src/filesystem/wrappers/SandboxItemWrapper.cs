using System.IO;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A file or folder on disk in a sandbox, as the sandbox explorer shows it; whether it is
    /// shared, ignored, locked or a link, and its share (repository, workspace or stream,
    /// component, share root) are filled in from the daemon's resource properties.
    /// </summary>
    public class SandboxItemWrapper : Wrapper
    {
        public SandboxItemWrapper(FileSystemInfo handle)
        {
            AssertNotNull("handle", handle);
            Handle = handle;
        }

        public FileSystemInfo Handle { get; private set; }

        public string FullName
        {
            get { return Handle.FullName; }
        }

        public bool IsFile
        {
            get { return Handle is FileInfo; }
        }

        public override string RepositoryURL
        {
            get { return Repository != null && Repository.ConnectionInfo != null ? Repository.ConnectionInfo.RepositoryURI : null; }
        }

        public ITeamRepository Repository { get; set; }

        public bool HasSymlinkParent { get; set; }

        public bool IsShared { get; set; }

        public bool IsIgnored { get; set; }

        public bool IsLocked { get; set; }

        public bool IsSymLink { get; set; }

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
