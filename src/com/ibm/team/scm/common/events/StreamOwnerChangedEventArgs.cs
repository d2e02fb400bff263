using System;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.common.events
{
    //This class is used to notify listeners that the owner of the stream has been changed
    public class StreamOwnerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the stream after the change; oldProjectArea is writable, unlike stream.
        /// </summary>
        public readonly StreamWorkingCopy stream;
        public ProjectAreaWorkingCopy oldProjectArea;

        public StreamOwnerChangedEventArgs(StreamWorkingCopy stream, ProjectAreaWorkingCopy oldProjectArea)
        {
            this.stream = stream;
            this.oldProjectArea = oldProjectArea;
        }
    }
}
