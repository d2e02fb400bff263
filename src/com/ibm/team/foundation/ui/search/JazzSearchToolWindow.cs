/*
 * Hosts a SearchView as the content of a Visual Studio tool window. The caption starts as a
 * resource string, and the view later replaces it through its LabelContentSet event. Disposing the
 * pane disposes the view and records this in IsToolWindowDisposed.
 */
namespace com.ibm.team.foundation.ui.search
{
    using com.ibm.team.foundation.ui.resources;
    using com.ibm.team.foundation.ui.wpf;
    using Microsoft.VisualStudio.Shell;
    using System.Runtime.InteropServices;

    [Guid("a6e958c1-3cab-45de-8e5f-ba6d77e2c42e")]
    public class JazzSearchToolWindow : WpfToolWindowPane
    {
        SearchView control;

        public JazzSearchToolWindow() : base( null )
        {
            this.Caption = UiUtils_VSResources.SearchToolWindowTitle;

            // Selects the tab icon by bitmap resource and by index within that strip.
            this.BitmapResourceID = 501;
            this.BitmapIndex = 2;

            this.IsToolWindowDisposed = false;
            control = new SearchView();
            control.LabelContentSet += new System.EventHandler<SearchViewLabelContentArgs>(control_LabelContentSet);
            this.Content = control;
        }

        public bool IsToolWindowDisposed
        {
            get;
            set;
        }

        public SearchView GetSearchView()
        {
            if (control != null)
            {
                return control;
            }
            return null;
        }

        void control_LabelContentSet(object sender, SearchViewLabelContentArgs e)
        {
            this.Caption = e.Message;
        }

        public bool IsPinned
        {
            get
            {
                // Reports unpinned when there is no view.
                return ( control != null && control.IsPinned );
            }
        }

        protected override void Dispose(bool disposing)
        {
            SearchView searchView = GetSearchView();
            if (searchView != null)
            {
                searchView.Dispose();
            }
            // Marked after the view is disposed and before the base pane is torn down.
            IsToolWindowDisposed = true;
            base.Dispose(disposing);
        }
    }
}
