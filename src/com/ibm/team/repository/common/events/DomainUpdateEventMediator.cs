/*
 * Process-wide hub through which code announces, by name, that a domain was added or removed.
 * DefaultInstance creates the single instance on first use under a lock, so concurrent first calls
 * get the same object. Each Raise method calls the attached handlers synchronously, with the
 * mediator as sender, and does nothing when no handler is attached.
 */
using System;

namespace com.ibm.team.repository.common.events
{

    public class DomainUpdateEventMediator
    {

        private static Object lockInstance = new Object();
        private static DomainUpdateEventMediator instance;

        private DomainUpdateEventMediator()
        {
        }

        public event EventHandler<DomainUpdateEventArgs> DomainAdded;

        public event EventHandler<DomainUpdateEventArgs> DomainRemoved;

        public static DomainUpdateEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new DomainUpdateEventMediator();
                    }
                }
                return instance;
            }
        }

        public void RaiseDomainAdded(string domainName)
        {
            if (DomainAdded != null)
            {
                DomainAdded(this, new DomainUpdateEventArgs(domainName));
            }
        }

        public void RaiseDomainRemoved(string domainName)
        {
            if (DomainRemoved != null)
            {
                DomainRemoved(this, new DomainUpdateEventArgs(domainName));
            }
        }
    }
}
