/*
 * Event data for feed events, carrying the Channel set when the object is created, which can only
 * be read afterwards.
 */
using com.ibm.team.feeds.model;
using System;

namespace com.ibm.team.feeds
{
    public class FeedsEventArgs : EventArgs
    {
        private Channel channel;

        public Channel Channel
        {
            get { return channel; }
        }

        public FeedsEventArgs(Channel channel)
        {
            this.channel = channel;
        }
    }
}
