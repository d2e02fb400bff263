using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// Turns a shared sandbox file or folder into the repository item it is a copy of: its
    /// workspace, component, item and state, read from its share details.
    /// </summary>
    public static class SandboxItemWrapperConverter
    {
        /// <summary>Null for an item that is not shared (no share details, no item id).</summary>
        public static FileItemWrapper GetFileItemWraper(SandboxItemWrapper wrapper)
        {
            if (wrapper == null || wrapper.Handle == null)
            {
                return null;
            }
            if (wrapper.ContextItemId == null || wrapper.FileId == null)
            {
                string sandbox = SyncCache.Instance.GetCopyFileArea();
                if (sandbox == null)
                {
                    return null;
                }
                ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, wrapper.Handle.FullName, null);
                if (properties == null)
                {
                    return null;
                }
                SandboxUtil.FillInShareDetails(wrapper, properties);
            }
            if (!wrapper.IsShared || wrapper.ContextItemId == null || wrapper.FileId == null)
            {
                return null;
            }
            string repositoryUrl = wrapper.RepositoryURL;
            if (string.IsNullOrEmpty(repositoryUrl))
            {
                return null;
            }
            WorkspaceWrapper workspace = new WorkspaceWrapper(repositoryUrl, wrapper.ContextItemId, wrapper.ContextName ?? string.Empty, null, null, !wrapper.IsWorkspaceContext);
            ComponentWrapper component = new ComponentWrapper(workspace, wrapper.ComponentItemId, wrapper.ComponentName, null);
            return new FileItemWrapper(component, wrapper.FileId, wrapper.Handle.Name, wrapper.StateId, null);
        }
    }
}
