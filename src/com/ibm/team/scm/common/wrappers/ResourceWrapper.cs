/*
 * Declares the workspace id, owning component and work-area relative path that every concrete
 * resource wrapper, such as a folder, must supply.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.common.wrappers
{
    public abstract class ResourceWrapper : Wrapper
    {
        /// <summary>
        ///  the item id of the workspace
        /// </summary>
        public abstract string WorkspaceId { get;} 

        public abstract ComponentWrapper ComponentWrapper { get;}

        public abstract string  RelativePath
        {
            get;
        }
    }
}
