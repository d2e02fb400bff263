/*
 * Event data carrying a domain name in a public field that stays writable after construction.
 */
using System;

namespace com.ibm.team.repository.common.events
{
    public class DomainUpdateEventArgs : EventArgs
    {
        public string domainName;

        public DomainUpdateEventArgs(string domainName)
        {
            this.domainName = domainName;
        }
    }
}
