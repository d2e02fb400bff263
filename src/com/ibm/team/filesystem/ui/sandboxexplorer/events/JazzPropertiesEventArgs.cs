using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>The files and folders whose source control properties are to be shown.</summary>
    public class JazzPropertiesEventArgs : EventArgs
    {
        public readonly IList<string> pathList;

        public JazzPropertiesEventArgs(IList<string> pathList)
        {
            this.pathList = pathList;
        }
    }
}
