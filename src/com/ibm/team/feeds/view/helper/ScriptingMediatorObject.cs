using System.Runtime.InteropServices;
using com.ibm.team.feeds.view;

namespace com.ibm.team.feeds.view.helper
{
    /// <summary>
    /// The page's window.external in the feed view's browser: the rows of the item list call it
    /// to open an item.
    /// </summary>
    [ComVisible(true)]
    public class ScriptingMediatorObject
    {
        private readonly NewsItemsViewPage page;

        public ScriptingMediatorObject(NewsItemsViewPage page)
        {
            this.page = page;
        }

        public void OpenItem(int row)
        {
            if (page.ItemViewer != null)
            {
                page.ItemViewer.OpenItem(row);
            }
        }
    }
}
