/*
 * Event data naming one channel, with a store flag, a mutable set of read item ids and an optional
 * tree view; only the set and the tree can change after construction.
 */
using System;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;
using System.Collections.Generic;

namespace com.ibm.team.feeds
{
	public class ChannelEventArgs : EventArgs
	{

        private bool store;
        private Channel fChannel;
        private HashSet<string> readItems;
        // Held as object so the feed events (raised by loads off any UI) load without WPF.
        private object tree;

        /// <summary>
        /// Store defaults to false when only the channel is given.
        /// </summary>
        public ChannelEventArgs(Channel channel)
            : this(channel, false)
        {
        }

		public ChannelEventArgs(Channel channel, bool store)
		{
            this.store = store;
            fChannel = channel;
            // Each instance starts with its own empty set, so ReadItems stays non-null until a
            // caller assigns null through the setter.
            readItems = new HashSet<string>();
        }

        public ChannelEventArgs(Channel channel, bool store, CustomTreeView tree)
        {
            this.store = store;
            fChannel = channel;
            readItems = new HashSet<string>();
            Tree = tree;
        }

		public Channel Channel
		{
			get
			{
				return fChannel;
			}
		}

        
        public bool Store
        {
            get
            {
                return store;
            }
        }

        public HashSet<string> ReadItems
        {
            get
            {
                return readItems;
            }
            set
            {
                readItems = value;
            }
        }

        public CustomTreeView Tree
        {
            get
            {
                // The cast gives null both when no tree was stored and when the stored object is
                // not a CustomTreeView.
                return tree as CustomTreeView;
            }
            set
            {
                tree = value;
            }
        }
	}
}
