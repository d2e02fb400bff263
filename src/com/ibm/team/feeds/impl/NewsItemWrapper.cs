/*
 * Presents one NewsItem as a tree node for WPF binding, with display values taken from the item:
 * summary HTML, read or unread icon, bold weight for unread items, URL and a date label. Setting
 * MarkedRead writes the read flag back to the item and raises change notifications for the
 * properties that depend on it. A NEWSITEM node lazily gets one child FRAME node, whose file name
 * points to a temporary HTML file built from the item's description.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.labels;

using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.feeds.impl
{
  public class NewsItemWrapper : GenericTreeItem
	{

		/// <summary>
		/// Decides whether LoadChildItems builds a summary child; only NEWSITEM nodes do.
		/// </summary>
		NewsItemType itemType;
		String fileName; // contains the temporary name for the html File, used by the child nodes to load frame	
		Uri icon;
		/// <summary>
		/// Null for FRAME children created in LoadChildItems, so the properties that read the
		/// handle work only on NEWSITEM nodes.
		/// </summary>
		NewsItem handle;

		//Getter for item type
		
		public NewsItemType ItemType
		{
			get {return itemType;}
		}
		
		public string FileName
		{
			get{return fileName;}
		}
		
		public NewsItem Handle
		{
			get {return handle;}
		}
		
		public NewsItemWrapper Wrapper //There is a missing xaml property while binding the datagrid
		{
			get{ return this;}
		}
		
		public string Summary
		{
			get{ return FeedsUtils.ApplyStyleSheet(handle.getDescription());}
		}
		
		public Uri BlankIcon
		{
			get{ return FeedsUtils.GetBlankIcon();}
		}
		
		public Uri ToggleIcon
		{
			get 
			{ 
				 return FeedImagePool.GetImageUri(handle.isIsRead() ? FeedsConstants.READ_NEWSITEM_ICON : FeedsConstants.UNREAD_NEWSITEM_ICON);
			}

		}
        /// <summary>
        /// Since the two branches cover both flag values, the getter yields only true or false. The
        /// setter ignores writes; the read state changes through MarkedRead.
        /// </summary>
        public bool? IsUnread{
            get
            {
                if (handle.isIsRead())
                    return false;
                else if (!handle.isIsRead())
                    return true;
                else
                    return null;
            }

            set { }
        }

        public bool MarkedRead
        {
            get
            {
                return handle.isIsRead();
            }

            // IsUnread, ToggleIcon and FontWeight are computed from the read flag, so bound views
            // refresh only because these notifications are raised.
            set
            {
                handle.setIsRead(value);
                OnPropertyChanged("IsUnread");
                OnPropertyChanged("ToggleIcon");
                OnPropertyChanged("FontWeight");
            }
        }

        public string Url
        {
            get { return handle.getLink(); }
        }

		public string Date
		{
			get 					{
						DateTimeOffset lastUpdate = handle.LastUpdatedDate;
						DateTime publishDate = handle.getPublishDate();					
						
						// The label is built from the newer of the update and publish times.
						return DateLabelProvider.GetDateLabel(LastUpdateDate);
			}
		}
                  
        /// <summary>
        /// Picks the later of the last-updated time (converted to local) and the publish date. For
        /// example, updated 10:00 and published 09:00 gives 10:00; equal times return the publish
        /// date. OldItemsFilter measures item age from this value.
        /// </summary>
        public DateTime LastUpdateDate
        {
			get
			{
						DateTimeOffset lastUpdate = handle.LastUpdatedDate;
						DateTime publishDate = handle.getPublishDate();					
						DateTime lastUpdateDate = lastUpdate.LocalDateTime;
						if (lastUpdateDate.CompareTo(publishDate) > 0)
							return lastUpdateDate;
						else
							return publishDate;
			}
        }

        public FontWeight FontWeight
        {
            get
            {
                if (handle.isIsRead())
                    return FontWeights.Normal;
                else
                    return FontWeights.Bold;
            }
        }

		//Constructor
		public NewsItemWrapper ( GenericTreeItem parent, String displayName, NewsItemType itemType, String fileName, NewsItem handle, bool addDummyChild) 
			: base (displayName, parent, addDummyChild)
		{
			this.itemType = itemType;
			this.fileName = fileName;
			this.handle = handle;
		}

		protected override void LoadChildItems ()
		{
			// FRAME nodes carry no handle, so only NEWSITEM nodes build a child.
			if (itemType != NewsItemType.NEWSITEM)
				return;

			Frame frame = new Frame ();

			String absolutePath = null;
			// With no handle the child is still created, with a null file name.
			if (handle != null)
				absolutePath = FeedsUtils.CreateTempHtmlFile(handle.getDescription());
			NewsItemWrapper s = new NewsItemWrapper(this, FeedsLibraryResources.SUMMARY, NewsItemType.FRAME, absolutePath,
			                                        null, false);
			
			// Replaces whatever children exist, so repeated loads leave exactly one summary node.
			Children.Clear ();
			Children.Add (s);
		}
		
		protected override void UnloadChildItems ()
		{
		}
        
        /// <summary>
        /// Lets outside code raise a change notification after it alters the wrapped item directly.
        /// </summary>
        public void FireOnPropertyChangedEvent(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
	}
}
