using com.ibm.team.feeds.view.javascript;
using com.ibm.team.foundation.ui.viewers;

namespace com.ibm.team.feeds.view.labelprovider
{
    /// <summary>Fills the label (text, link, date, icons, colour) a feed view shows for one element (a bin).</summary>
    public interface IItemViewerLabelProvider : ILabelProvider
    {
        void UpdateLabel(ItemViewerLabel label, object element);
    }
}
