/*
 * Event data carrying the local file area string that a CopyFileArea Connected or Disconnecting
 * event refers to.
 */
using System;

namespace com.ibm.team.filesystem.client
{
	public class CfaEventArgs : EventArgs
    {
        private readonly String copyFileArea;        

        public CfaEventArgs(String cfa)
            : base()
        {
            this.copyFileArea = cfa;
        }

        public String CopyFileArea
        {
            get
            {
                return this.copyFileArea;
            }
        }
    }
}
