using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    /// <summary>A channel as a team dashboard section lists it, with whether the section shows it.</summary>
    public class ChannelWrapper
    {
        public ChannelWrapper(Channel channel)
        {
            ChannelInfo = channel;
        }

        public Channel ChannelInfo { get; private set; }

        public bool IsSelected { get; set; }
    }
}
