using System.Collections.Generic;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Opens a news item the user chose. The parameters carry the item's repositoryUri,
    /// resourceURL, category, itemId, workspaceId, componentId and newsLink.
    /// </summary>
    public interface IFeedsListener
    {
        bool CanHandle(Dictionary<string, string> newsItemParms);
        bool Handle(Dictionary<string, string> newsItemParms);
    }
}
