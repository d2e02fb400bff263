using System;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// What the connection page reports to its dialog: an error id (ERROR_NONE when the page is
    /// fine) and the message to show for it.
    /// </summary>
    public class RepositoryConnectionPageEventArgs : EventArgs
    {
        public RepositoryConnectionPageErrorID id;

        public string message;

        public RepositoryConnectionPageEventArgs()
        {
            id = RepositoryConnectionPageErrorID.ERROR_NONE;
        }

        public RepositoryConnectionPageEventArgs(string message, RepositoryConnectionPageErrorID id)
        {
            this.message = message;
            this.id = id;
        }
    }
}
