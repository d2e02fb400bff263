/*
 * Event data for a description link click, carrying a key and a name-to-value map shaped like the
 * output of Aml2FlowDoc.ParseDescriptionString.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.process.ui.teamadvisor.events
{
    public class DescriptionLinkEventArgs : EventArgs
    {
        public String Key { get; private set; }
        public IDictionary<String, String> ArgMap { get; private set; }

        public DescriptionLinkEventArgs(String key, IDictionary<String, String> argMap)
        {
            this.Key = key;
            this.ArgMap = argMap;
        }
    }
}
