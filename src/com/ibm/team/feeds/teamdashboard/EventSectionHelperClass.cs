using System.Text;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>Labels for the events sections' configuration.</summary>
    public static class EventSectionHelperClass
    {
        /// <summary>The channel's title, then its repository's name in brackets when it has one, as the Feeds node shows channels.</summary>
        public static string GetChannelTitle(Channel channel)
        {
            StringBuilder buf = new StringBuilder(channel.getTitle());
            if (channel.Info != null && !string.IsNullOrEmpty(channel.Info.RepositoryName))
            {
                buf.Append(" [").Append(channel.Info.RepositoryName).Append("]");
            }
            return buf.ToString();
        }
    }
}
