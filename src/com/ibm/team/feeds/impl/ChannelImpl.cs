/*
 * Holds two lists of feed channels: ChannelsImpl keeps raw Channel models, and ChannelWrappers
 * keeps ChannelWrapper objects searchable by wrapper or by the wrapped ChannelInfo. Both create
 * their list lazily in GetInternalContents, while Contains treats a missing list as empty instead
 * of creating one. ChannelWrappers adds without duplicates and removes only when present, relying
 * on the list's own equality.
 */
using System.Collections.Generic;

namespace com.ibm.team.feeds.impl
{
    public class ChannelsImpl : com.ibm.team.feeds.model.Channels
    {
        /// <summary>
        /// Null until GetInternalContents or SetInternalContents runs. SetInternalContents stores
        /// the caller's list reference, so later changes through either side are shared.
        /// </summary>
        private List<com.ibm.team.feeds.model.Channel> internalContents;
        
        public List<com.ibm.team.feeds.model.Channel> GetInternalContents()
        {
            if (internalContents == null)
            {
                internalContents = new List<com.ibm.team.feeds.model.Channel>();
            }
            return internalContents;
        }

        public bool Contains(com.ibm.team.feeds.model.Channel channel)
        {
            if (internalContents != null)
            {
                foreach (com.ibm.team.feeds.model.Channel c in internalContents)
                {
                    // Equality is decided by the argument's Equals override, and the search stops
                    // at the first match.
                    if (channel.Equals(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetInternalContents(List<com.ibm.team.feeds.model.Channel> internalContents)
        {
            this.internalContents = internalContents;
        }
    }
	
	public class ChannelWrappers 
	{
		private List<ChannelWrapper> internalContents = null;
		
			public ChannelWrappers()
      		{
      			internalContents = new List<ChannelWrapper>();
      		}
      	
	      public List<ChannelWrapper> GetInternalContents()
	      {
	          if (internalContents == null)
	          {
	              internalContents = new List<ChannelWrapper>();
	          }
	          return internalContents;
	      }

	        public bool Contains(ChannelWrapper channel)
	        {
				  if (internalContents != null)
				  {
					  foreach(ChannelWrapper c in internalContents)
					  {
						  if (channel.Equals(c))
						  {
							  return true;
						  }
					  }
				  }
				  return false;
			  }
	
			  /// <summary>
			  /// Matches a raw channel against the model each wrapper carries, which tells whether
			  /// that channel is already wrapped.
			  /// </summary>
			  public bool Contains(com.ibm.team.feeds.model.Channel channel)
		        {
					  if (internalContents != null)
					  {
						  foreach(ChannelWrapper c in internalContents)
						  {
							  if (channel.Equals(c.ChannelInfo))
							  {
								  return true;
							  }
						  }
					  }
					  return false;
					  
			  }
	
			public void AddNewItem(ChannelWrapper input)
			{
			    List<ChannelWrapper> contents = GetInternalContents();
			    // List.Contains uses ChannelWrapper equality, so adding an equal wrapper twice
			    // leaves a single entry.
			    if (!contents.Contains(input))
			    {
			        contents.Add(input);
			    }
			}

			public void RemoveItem(ChannelWrapper input)
			{
			    List<ChannelWrapper> contents = GetInternalContents();
			    if (contents.Contains(input))
			    {
			        contents.Remove(input);
			    }
			}

		/// <summary>
		/// Unlike ChannelsImpl, this appends a new wrapper for each input to the existing list
		/// rather than replacing it. No Contains check runs, so calling it twice with the same
		/// channels gives two wrappers per channel.
		/// </summary>
		public void SetInternalContents(List<com.ibm.team.feeds.model.Channel> inputs)
		{
			foreach(com.ibm.team.feeds.model.Channel input in inputs)
			{
				internalContents.Add(new ChannelWrapper(input));
			}
		}

		
	}
}
