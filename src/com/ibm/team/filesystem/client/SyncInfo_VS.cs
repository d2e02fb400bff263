using System.Collections.Generic;

using Microsoft.VisualStudio.Shell.Interop;


namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// this class is extended to hold vsProjectInfo
    /// </summary>
    public class SyncInfo_VS : SyncInfo
    {
        /// <summary>
        /// Null until set: an empty list marks the solution file, and items mark the controlled
        /// projects that contain the file.
        /// </summary>
        public IList<VSITEMSELECTION> vsProjectInfo;
    }
}
