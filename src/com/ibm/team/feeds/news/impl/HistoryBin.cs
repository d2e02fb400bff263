using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.feeds.news.impl
{
    /// <summary>
    /// Sorts a section's bins into periods by the time of their newest item: today, yesterday,
    /// earlier this week, last week, earlier this month, older. Each period lists its bins
    /// newest first; the periods come newest first.
    /// </summary>
    public class HistoryBin
    {
        private readonly HistoryItem[] historyItems;

        public HistoryBin(object[] elements)
        {
            DateTime today = DateTime.Today;
            DateTime weekStart = today.AddDays(-(int)today.DayOfWeek);
            DateTime[] starts =
            {
                today, today.AddDays(-1), weekStart, weekStart.AddDays(-7), new DateTime(today.Year, today.Month, 1), DateTime.MinValue
            };
            // A start later than the one before it (e.g. yesterday before this week's start on a
            // Sunday) leaves that period empty.
            historyItems = starts.Select(start => new HistoryItem(start)).ToArray();
            foreach (object element in elements.OrderByDescending(e => Time(e)))
            {
                DateTime time = Time(element);
                for (int i = 0; i < historyItems.Length; i++)
                {
                    if (time >= historyItems[i].From)
                    {
                        historyItems[i].GetItems().Add(element);
                        break;
                    }
                }
            }
        }

        private static DateTime Time(object element)
        {
            NewsitemAggregationBin bin = element as NewsitemAggregationBin;
            NewsItemWrapper newest = bin == null ? null : bin.GetMostRecent();
            return newest == null ? DateTime.MinValue : newest.LastUpdateDate;
        }

        public HistoryItem[] GetHistoryItems()
        {
            return historyItems;
        }

        /// <summary>How long ago the time was, as the item lists show dates.</summary>
        public static string getReadableTimeDif(DateTime date)
        {
            return DateLabelProvider.GetDateLabel(date);
        }
    }
}
