using System;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>The new caption of a port editor's window.</summary>
    public class PortCaptionEventArgs : EventArgs
    {
        public PortCaptionEventArgs(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }
    }
}
