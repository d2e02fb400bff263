using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// One change of the port in progress: the file it touches and the change as the daemon
    /// reports it, with the port it belongs to.
    /// </summary>
    public class PortChangeWrapper : Wrapper
    {
        public PortChangeWrapper(FileItemWrapper fileItem, VersionableChangeDTO change, CurrentPatchDTO currentPatch)
        {
            AssertNotNull("fileItem", fileItem);
            FileItem = fileItem;
            Change = change;
            CurrentPatch = currentPatch;
        }

        public override string RepositoryURL
        {
            get { return FileItem.RepositoryURL; }
        }

        public FileItemWrapper FileItem { get; private set; }

        public VersionableChangeDTO Change { get; private set; }

        public CurrentPatchDTO CurrentPatch { get; private set; }
    }
}
