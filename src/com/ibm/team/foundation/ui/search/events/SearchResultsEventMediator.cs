/*
 * Relays double-click events from search results to any number of subscribers through one lazily
 * created shared instance. DefaultInstance creates that instance under a lock, so concurrent first
 * calls get the same object. RaiseDoubleClickedEvent calls each subscribed handler in turn with a
 * fresh argument object, and logs a warning for any handler that throws so that later handlers
 * still run.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search.events
{
    public class SearchResultsEventMediator
    {
        private static readonly object lockInstance = new object();
        private static SearchResultsEventMediator instance = null;
        public event EventHandler<SearchResultsEventArgument> SearchViewItemDoubleClicked;

        private SearchResultsEventMediator()
        {
        }

        public static SearchResultsEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SearchResultsEventMediator();
                    }
                }
                return instance;
            }
        }

        public void RaiseDoubleClickedEvent(object sender, string repositoryURL, List<ISearchResultObject> objectList)
        {
            if (SearchViewItemDoubleClicked != null)
            {
                // Invoking each handler separately lets one failing handler be caught and logged
                // without stopping the rest.
                foreach (Delegate handler in SearchViewItemDoubleClicked.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(sender,  new SearchResultsEventArgument(repositoryURL, objectList));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DoubleClickEvent : " + ex.Message);
                    }
                }
            }
        }
    }
}
