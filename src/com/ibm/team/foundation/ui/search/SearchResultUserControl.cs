/*
 * A WPF base control for search result views. A mouse press anywhere on it moves keyboard focus to
 * the control. LoadResults, which takes an ISearchInput, and Dispose are empty virtual hooks that
 * subclasses fill in.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search
{
    public class SearchResultUserControl:UserControl
    {
        public SearchResultUserControl()
        {

        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Focus();
        }
        
        public virtual void LoadResults(ISearchInput input)
        {

        }

        public virtual void Dispose()
        {

        }

        public DateTime CurrentTime
        {
            // DateTime.Now already has Local kind, so ToLocalTime hands the same clock value back
            // unchanged.
            get { return DateTime.Now.ToLocalTime(); }
        }


    }
}
