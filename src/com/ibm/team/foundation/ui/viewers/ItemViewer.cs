/*
 * Builds an HTML table of a channel's filtered news bins and places it in a browser control. It
 * also maps a clicked row index back to a bin. refresh takes a snapshot of the bins in `shown`,
 * newest first, and renders it. Row numbers written into the HTML are indexes into that snapshot,
 * so GetItem and OpenItem give correct results only until the next refresh. OpenItem marks the
 * bin's unread items as read, opens the newest item, and re-renders. Dispose drops the browser,
 * after which refresh does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using com.ibm.team.feeds;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.view.labelprovider;

namespace com.ibm.team.foundation.ui.viewers
{
    /// <summary>
    /// Shows a channel's filtered bins as an HTML list in the page's browser control: one row per
    /// bin (newest first) labelled by the label provider, unread rows in bold. A click on a row
    /// calls the page's scripting object (window.external.OpenItem(row)).
    /// </summary>
    public class ItemViewer : IDisposable
    {
        private readonly Channel channel;
        private readonly int columns;
        private WebBrowserControl browser;
        private readonly NewsItemsViewPage page;
        private IItemViewerLabelProvider labelProvider = new DefaultItemViewerLabelProvider();
        private List<NewsitemAggregationBin> shown = new List<NewsitemAggregationBin>();

        public ItemViewer(Channel channel, int columns, WebBrowserControl browser, NewsItemsViewPage page)
        {
            this.channel = channel;
            // Values below 1 are raised to 1; without this, the row % columns tests in CreateHtml
            // would divide by zero.
            this.columns = Math.Max(1, columns);
            this.browser = browser;
            this.page = page;
        }

        public void setLabelProvider(ILabelProvider provider)
        {
            // A provider that does not implement IItemViewerLabelProvider is ignored, and the
            // current label provider stays in place.
            IItemViewerLabelProvider itemProvider = provider as IItemViewerLabelProvider;
            if (itemProvider != null)
            {
                labelProvider = itemProvider;
            }
        }

        /// <summary>The newest item of the bin in the given row, null past the rows shown.</summary>
        public NewsItem GetItem(int row)
        {
            if (row < 0 || row >= shown.Count)
            {
                return null;
            }
            NewsItemWrapper newest = shown[row].GetMostRecent();
            return newest == null ? null : newest.Handle;
        }

        /// <summary>Marks the row's items read and opens its newest item (editor, else browser).</summary>
        public void OpenItem(int row)
        {
            NewsItem item = GetItem(row);
            if (item == null)
            {
                return;
            }
            // Only unread items are passed to SetNewsRead, and the call is skipped entirely when
            // the bin has none.
            NewsItem[] unread = shown[row].GetItems().Select(w => w.Handle).Where(i => !i.isIsRead()).ToArray();
            if (unread.Length > 0)
            {
                FeedManager.getDefault().SetNewsRead(channel, unread, true);
            }
            VisualStudioFeedsUtils.OpenItem(item, channel.Info.RepositoryId);
            // The HTML is rebuilt so that the row loses its bold unread style; the list may also
            // be re-sorted, which renumbers the rows.
            refresh();
        }

        public void refresh()
        {
            if (browser == null)
            {
                return;
            }
            // Bins with no newest item are left out; this also keeps the LastUpdateDate sort key
            // from being read through null.
            shown = channel.FilteredItems
                .Where(bin => bin.GetMostRecent() != null)
                .OrderByDescending(bin => bin.GetMostRecent().LastUpdateDate)
                .ToList();
            browser.HtmlContent = CreateHtml();
        }

        private string CreateHtml()
        {
            StringBuilder html = new StringBuilder("<html><head>");
            html.Append(HtmlStyleProvider.GetHtmlStyle());
            html.Append("</head><body><table>");
            // Cells wrap every `columns` bins. For example, with 3 columns and 5 bins, rows 0 and
            // 3 open a tr, row 2 closes the first tr and row 4 closes the second because it is the
            // last.
            for (int row = 0; row < shown.Count; row++)
            {
                if (row % columns == 0)
                {
                    html.Append("<tr>");
                }
                ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());
                labelProvider.UpdateLabel(label, shown[row]);
                html.Append("<td><div class=\"item\">");
                if (label.Image != null)
                {
                    html.Append("<img src=\"").Append(HttpUtility.HtmlAttributeEncode(FeedsUtils.CreateResourceURL(label.Image, label.ImageName)))
                        .Append("\" title=\"").Append(HttpUtility.HtmlAttributeEncode(label.ImageToolTip)).Append("\"/> ");
                }
                // The row index in the onclick call goes back to the page's scripting object,
                // which uses it as an index into `shown`. Title, date and image attributes are
                // encoded, and the date uses the current culture's short "g" format.
                html.Append("<a href=\"#\" onclick=\"window.external.OpenItem(").Append(row).Append(");return false;\" style=\"color:")
                    .Append(ColorTranslator.ToHtml(label.Color)).Append(label.IsRead ? "" : ";font-weight:bold").Append("\">")
                    .Append(HttpUtility.HtmlEncode(label.Title)).Append("</a> ")
                    .Append(HttpUtility.HtmlEncode(label.Date.ToString("g")))
                    .Append("<div class=\"teaser\">").Append(FeedsUtils.ApplyStyleSheet(label.Description)).Append("</div></div></td>");
                if (row % columns == columns - 1 || row == shown.Count - 1)
                {
                    html.Append("</tr>");
                }
            }
            html.Append("</table></body></html>");
            return html.ToString();
        }

        public void Dispose()
        {
            browser = null;
            shown = new List<NewsitemAggregationBin>();
        }
    }
}
