/*
 * Adapts a SyndicationItem to the NewsItem model. Title, link, summary, dates, id, category and
 * extension values go through the wrapped item, while the read, deleted, visible, received-date
 * and channel state live in local fields. Optional parts fall back to an empty string, and
 * getCustomAttribute falls back to null. Two comparisons exist: equals matches on id, or on link,
 * title and publish date when both ids are empty; sameContent ignores ids and compares title,
 * link, description, publish date and category.
 */
using System;
using System.Diagnostics;
using com.ibm.team.feeds.model;
using com.ibm.team.RTC.NET.diagnostic;
using System.Timers;
namespace com.ibm.team.feeds.impl
{
    public class NewsItemImpl : NewsItem
    {
        /// <summary>
        /// The wrapped syndication item, which nearly every accessor dereferences, so it must be
        /// non-null.
        /// </summary>
        private System.ServiceModel.Syndication.SyndicationItem item;
        private bool isRead = false;
        private bool isDeleted = false;
        private DateTime receivedDate;
        private Channel channel;

        private bool isVisible = true;

        public NewsItemImpl(System.ServiceModel.Syndication.SyndicationItem item)
        {
            this.item = item;
        }

        public string getTitle()
        {
            return item.Title.Text;
        }

        public void setTitle(string value)
        {
            item.Title = new System.ServiceModel.Syndication.TextSyndicationContent(value);
        }
		
		public string Title 
		{ 
			get { return item.Title.Text; }
		}
		
		/// <summary>
		/// Returned as the raw offset timestamp; NewsItemWrapper converts it to local time when
		/// picking the newer of it and the publish date.
		/// </summary>
		public System.DateTimeOffset LastUpdatedDate
		{
			get {return item.LastUpdatedTime;}
		}
		
        public string getLink()
        {
            try
            {
                // Only the first link is used. An empty or missing collection gives an empty
                // string, and so does an exception while reading it, which is logged as a warning.
                var links = item.Links;
                if (links != null && links.Count > 0)
                {
                    var l = links[0].Uri;
                    return links[0].Uri.AbsoluteUri;
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Msg(TraceLevel.Warning, exc.ToString());
            }
            return string.Empty;
        }

        public void setLink(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
            }
        }

        public string getDescription()
        {
            if (item.Summary != null)
            {
                return item.Summary.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// A null or empty value is stored as empty text content, so getDescription then returns an
        /// empty string, not null.
        /// </summary>
        public void setDescription(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = string.Empty;
            }
            item.Summary = new System.ServiceModel.Syndication.TextSyndicationContent(value);
        }

        public DateTime getPublishDate()
        {
            // LocalDateTime converts the stored offset time into the machine's local zone, so
            // comparisons between items happen in local time.
            return this.item.PublishDate.LocalDateTime;
        }

        public void setPublishDate(DateTime value)
        {
            // new DateTimeOffset(DateTime) takes its offset from the value's Kind: a Utc value
            // gets a zero offset, and a Local or Unspecified value gets the local zone's offset.
            item.PublishDate = new DateTimeOffset(value);
        }

        public string getCategory()
        {
            // Only the first category's name counts; an item without categories reports an empty
            // string.
            if (item.Categories != null && item.Categories.Count > 0)
            {
                return item.Categories[0].Name;
            }
            return string.Empty;
        }

        public string getCustomAttribute(string extensionNamespace, string extensionName)
        {
           if (item.ElementExtensions != null)
            {
                // Reads every extension element with this name and namespace as a string; the
                // first one wins, and null means none were found.
                var extensions = item.ElementExtensions.ReadElementExtensions<string>(extensionName, extensionNamespace);
                if (extensions.Count > 0)
                {
                    return extensions[0];
                }
            }
            return null;
        }

        public bool isIsRead()
        {
            return isRead;
        }

        public void setIsRead(bool value)
        {
            this.isRead = value;
        }

        /// <summary>
        /// Implemented explicitly because the class also has a field named isDeleted, so this is
        /// reachable only through a NewsItem reference.
        /// </summary>
        bool NewsItem.isDeleted()
        {
            return isDeleted;
        }

        public void setDeleted(bool value)
        {
            this.isDeleted = value;
        }

        public DateTime getReceiveDate()
        {
            return this.receivedDate;
        }

        public void setReceiveDate(DateTime value)
        {
            this.receivedDate = value;

        }

        public string getId()
        {
            return this.item.Id;
        }

        public void setId(string id)
        {
            this.item.Id = id;
        }

        public bool isIsVisible()
        {
            return isVisible;
        }

        public void setIsVisible(bool value)
        {
            this.isVisible = value;
        }

        /// <summary>
        /// Lower-case name, so this does not override Object.Equals, and List.Contains or Equals
        /// calls on a NewsItemImpl do not use it.
        /// </summary>
        public bool equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if ((obj == null) || !(obj is NewsItem))
            {
                return false;
            }

            NewsItem newItem = (NewsItem)obj;

            // Matching non-null ids decide equality at once, whatever the other fields hold.
            if (newItem.getId() != null && newItem.getId().Equals(getId()))
                return true;
            
            // Fallback used only when both ids are null or empty, and then link, title and local
            // publish date must all match. If exactly one id is empty, or the two ids differ, the
            // items are unequal.
            if (string.IsNullOrEmpty(newItem.getId()) && string.IsNullOrEmpty(getId()))
            {
                if (!newItem.getLink().Equals(getLink()))
                    return false;
                if (newItem.Title != Title)
                    return false;
                 
                newItem.getPublishDate();

                if (!newItem.getPublishDate().Equals(getPublishDate()))
                    return false;

                return true;
            }

            return false;
        }
		
		public Channel getChannel() 
		{
			return channel;
		}

		public void setChannel(Channel channel) 
		{
			this.channel = channel;
		}
		
		
		//Compares for similar content (do not compare ids)
		public bool sameContent(Object obj) 
		{
			if (this == obj) 
				return true;
			
			if (obj == null) 
				return false;
			
			
			if (!(obj is NewsItemImpl))
				return false;
			
			NewsItemImpl other = (NewsItemImpl)obj;
			
			
			if (!other.Title.Equals(Title))
				return false;
			
			if (!other.getLink().Equals(getLink()))
				return false;
			
			
			if (!other.getDescription().Equals(getDescription()))
				return false;
			
			if(!other.getPublishDate().Equals(getPublishDate()))
				return false;
			
			if(!other.getCategory().Equals(getCategory()))
				return false;
			
						
			return true;
		}
		
    }
}
