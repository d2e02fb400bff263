/*
 * Builds and sends a desktop popup announcing change sets delivered to a workspace. The
 * constructor only stores the news items, workspace and dispatcher. DisplayPopup turns them into a
 * notification through CreateNotificationItem, then attaches the dispatcher, an icon, the item
 * list as Detail and an open handler, and sends it under the delivery category. The nested info
 * class decides when two such notifications count as the same by comparing their text fields but
 * not the items.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.text;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.notificationframework;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.usercontrols;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.options;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.ui.notifications
{
    class DeliverEventNotification
    {
        private readonly IList<NewsItem> fNewsItems;
        private readonly Dispatcher fDispatcher;
        private readonly Workspace fWorkspace;

        public DeliverEventNotification(IList<NewsItem> newsItems, Workspace workspace, Dispatcher dispatcher)
        {
            this.fNewsItems = newsItems;
            this.fDispatcher = dispatcher;
            this.fWorkspace = workspace;
        }

        /// <summary>
        /// Picks the popup text from the item count. One item gives its XML title reduced to plain
        /// text; any other count gives the resource message formatted with that count, so 3 items
        /// yield the message with 3 filled in and an empty list yields it with 0. The title is the
        /// resource title followed directly by the workspace name.
        /// </summary>
        private NotificationInfo CreateNotificationItem(IList<NewsItem> newsItems, Workspace workspace)
        {
            string changeMessage = null;
            if (newsItems.Count == 1)
            {
                changeMessage = XMLString.createFromXMLText(newsItems[0].Title).getPlainText();
            }
            else
            {
                changeMessage = String.Format(ScmUIResources.NewsListener_ChangesDelivered, newsItems.Count);
            }
            NotificationInfo notificationInfo = new DeliverEventNotificationInfo()
            {
                Category = "com.ibm.team.scm.eventCategory.delivery",
                Message = changeMessage,
                Priority = 3,
                Severity = 2,
                Title = ScmUIResources.NewsListener_ChangesDeliveredTitle + workspace.Name
            };
            return notificationInfo;
        }

        public void DisplayPopup()
        {
            // Nothing is sent when either the items or the workspace is missing, since both are
            // needed to build the text.
            if (fNewsItems != null && fWorkspace != null)
            {
                NotificationInfo notificationInfo = CreateNotificationItem(fNewsItems, fWorkspace);
                notificationInfo.Dispatcher = fDispatcher;
                notificationInfo.OpenNotificationEventHandler = null;
                notificationInfo.ImageUrl = FilesystemImageCollection.GetImageUri(@"images\change_obj.gif");
                // The whole item list rides along as Detail; IsSameTo only accepts notifications
                // whose Detail is an IList of NewsItem.
                notificationInfo.Detail = fNewsItems; 
                notificationInfo.OpenNotificationEventHandler = new OpenDeliverNotificationEventHandler();
                // The category passed here is the same one set inside the info object.
                Notification.send("com.ibm.team.scm.eventCategory.delivery", notificationInfo);
            }            
        }

        class DeliverEventNotificationInfo : NotificationInfo
        {
            /// <summary>
            /// Counts another notification as the same only when its Detail is a news item list and
            /// its Title, Message and Category are each equal, with two nulls treated as equal. The
            /// items in Detail are never compared, so two multi-item deliveries to the same
            /// workspace with equal counts match.
            /// </summary>
            public override bool IsSameTo(NotificationInfo other)
            {
                // Returns false at once unless the other notification's Detail is a list of
                // news items, as DisplayPopup sets it.
                object detail = other.Detail;
                if (detail == null || !(detail is IList<NewsItem>))
                {
                    return false;
                }
                if (Title == null)
                {
                    if (other.Title != null)
                    {
                        return false;
                    }
                }
                else if (!Title.Equals(other.Title))
                {
                    return false;
                }
                if (Message == null)
                {
                    if (other.Message != null)
                    {
                        return false;
                    }
                }
                else if (!Message.Equals(other.Message))
                {
                    return false;
                }
                if (Category == null)
                {
                    if (other.Category != null)
                    {
                        return false;
                    }
                }
                else if (!Category.Equals(other.Category))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
