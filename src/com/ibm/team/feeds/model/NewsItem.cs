/*
 * Contract that each feed entry implementation meets. It offers Java-style get/set pairs for the
 * entry's fields and flags, plus the Title and LastUpdatedDate properties for code that reads .NET
 * properties.
 */
using System;

namespace com.ibm.team.feeds.model
{
    /// <summary>One entry of a feed (an RSS item or an Atom entry) with its read state.</summary>
    public interface NewsItem
    {
        string getTitle();
        void setTitle(string value);
        string Title { get; }
        DateTimeOffset LastUpdatedDate { get; }
        string getLink();
        void setLink(string value);
        string getDescription();
        void setDescription(string value);
        DateTime getPublishDate();
        void setPublishDate(DateTime value);
        string getCategory();
        /// <summary>
        /// Reads a value from a feed extension, named by its namespace and extension name.
        /// </summary>
        string getCustomAttribute(string extensionNamespace, string extensionName);
        bool isIsRead();
        void setIsRead(bool value);
        bool isDeleted();
        void setDeleted(bool value);
        DateTime getReceiveDate();
        void setReceiveDate(DateTime value);
        string getId();
        void setId(string id);
        bool isIsVisible();
        void setIsVisible(bool value);
        bool equals(object obj);
        Channel getChannel();
        void setChannel(Channel channel);
        bool sameContent(object obj);
    }
}
