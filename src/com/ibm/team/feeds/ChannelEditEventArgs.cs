/*
 * Event data for a channel edit, carrying the channel as it was before the edit and as it is
 * after; both are fixed at construction and exposed read-only.
 */
using System;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    public class ChannelEditEventArgs : EventArgs
    {
        private readonly Channel oldChannel;
        private readonly Channel newChannel;

        /// <summary>
        /// Neither argument is checked for null.
        /// </summary>
        public ChannelEditEventArgs(Channel oldChannel, Channel newChannel)
        {
            this.oldChannel = oldChannel;
            this.newChannel = newChannel;
        }

        public Channel OldChannel
        {
            get
            {
                return oldChannel;
            }
        }

        public Channel NewChannel
        {
            get
            {
                return newChannel;
            }
        }
    }
}
