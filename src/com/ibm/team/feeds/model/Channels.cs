using System.Collections.Generic;

namespace com.ibm.team.feeds.model
{
    /// <summary>A list of channels (the subscriptions of the feed model).</summary>
    public interface Channels
    {
        List<Channel> GetInternalContents();
        bool Contains(Channel channel);
        void SetInternalContents(List<Channel> internalContents);
    }
}
