/*
 * Event data pairing a message string with an AcceptTeamInvitePageErrorID; the parameterless
 * constructor supplies String.Empty and ERROR_NONE as its defaults.
 */
using System;

namespace com.ibm.team.process.ui.events
{
    public class AcceptTeamInvitePageEventArgs : EventArgs
    {
        public String message;

        public AcceptTeamInvitePageErrorID id;

        public AcceptTeamInvitePageEventArgs(String message, AcceptTeamInvitePageErrorID id)
        {
            this.message = message;
            this.id = id;
        }

        public AcceptTeamInvitePageEventArgs()
            : this(String.Empty, AcceptTeamInvitePageErrorID.ERROR_NONE)
        {
        }
    }
}
