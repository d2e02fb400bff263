/*
 * Lazily created singleton that relays two notifications, port data cache updated and gap status
 * changed, to their subscribers on the caller's thread.
 */
using System;

namespace com.ibm.team.filesystem.client
{
    public class PortsCacheEventsMediator
    {
        static private PortsCacheEventsMediator instance = null;
        static private object lockInstance = new Object();
        private PortsCacheEventsMediator() { }

        static public PortsCacheEventsMediator DefaultInstance
        {
            get
            {
                // The lock ensures that threads reaching DefaultInstance at the same time all get
                // one instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new PortsCacheEventsMediator();
                    }
                }
                return instance;
            }
        }
        public event EventHandler<EventArgs> PortDataCacheUpdatedEvent;

        public void InvokePortDataCacheUpdatedEvent(object sender, EventArgs args)
        {
            if (PortDataCacheUpdatedEvent != null)
            {
                // Handlers run in subscription order through DynamicInvoke. If one throws, the
                // exception arrives wrapped in a TargetInvocationException and the remaining
                // handlers are not called.
                foreach (Delegate del in PortDataCacheUpdatedEvent.GetInvocationList())
                {
                    del.DynamicInvoke(new object[] { sender, args });
                }
            }
        }


        public event EventHandler<EventArgs> GapStatusChangedEvent;

        public void InvokeGapStatusChangedEvent(object sender, EventArgs args)
        {
            if (GapStatusChangedEvent != null)
            {
                // Dispatches the same way as InvokePortDataCacheUpdatedEvent.
                foreach (Delegate del in GapStatusChangedEvent.GetInvocationList())
                {
                    del.DynamicInvoke(new object[] { sender, args });
                }
            }
        }
    }
}
