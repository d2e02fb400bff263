using com.ibm.team.feeds.view.javascript;

namespace com.ibm.team.feeds.view.labelprovider
{
    /// <summary>Fills the label (text, link, date, icons, colour) a feed view shows for one element (a bin).</summary>
    public interface IItemViewerLabelProvider
    {
        void UpdateLabel(ItemViewerLabel label, object element);
    }
}
