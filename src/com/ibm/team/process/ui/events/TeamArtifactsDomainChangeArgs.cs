/*
 * Event data pairing a domain name with TreeItems; items cannot be reassigned after construction,
 * while domainName stays a writable public field.
 */
using System;
using com.ibm.team.foundation.ui;
using System.Windows;

namespace com.ibm.team.process.ui.events
{
    public class TeamArtifactsDomainChangeArgs: EventArgs
    {
        public readonly TreeItems items;
        public String domainName;

        public TeamArtifactsDomainChangeArgs(String domainName, TreeItems items)
        {
            this.domainName = domainName;
            this.items = items;
        }
    }
}
