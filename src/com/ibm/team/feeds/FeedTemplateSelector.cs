/*
 * Chooses a WPF data template for each bound item. A NewsItemWrapper whose ItemType is a heading
 * gets TitleDataTemplate, and a paragraph gets SummaryDataTemplate. Anything else gets
 * DefaultDataTemplate, including null, other item types and other objects. The three templates are
 * settable properties, and any of them may be null.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;


namespace com.ibm.team.feeds
{
    public class FeedTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TitleDataTemplate
        {
            get;
            set;
        }

        public DataTemplate SummaryDataTemplate
        {
            get;
            set;
        }

        public DataTemplate DefaultDataTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The is test already rejects null, so the cast below cannot fail.
            if (item != null && item is NewsItemWrapper)
            {
                NewsItemWrapper entry = (NewsItemWrapper)item;
                if (entry.ItemType == NewsItemType.ITEM_HEADING)
                {
                    return TitleDataTemplate;
                }
                else if (entry.ItemType == NewsItemType.ITEM_PARAGRAPH)
                {
                    return SummaryDataTemplate;
                }
            }
            return DefaultDataTemplate;
        }
    }
}
