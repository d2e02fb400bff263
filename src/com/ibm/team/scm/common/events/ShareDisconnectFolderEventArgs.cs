/*
 * Names a sandbox and the folders affected by a share or disconnect, copying the folder list into
 * a readonly list the object owns.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    public class ShareDisconnectFolderEventArgs : EventArgs
    {
        public string sandbox;
        public readonly List<string> affectedFolders = new List<string>();

        public ShareDisconnectFolderEventArgs(string sandbox, List<string> affectedFolders)
        {
            this.sandbox = sandbox;
            // AddRange throws ArgumentNullException if affectedFolders is null.
            this.affectedFolders.AddRange(affectedFolders);
        }
    }
} 
