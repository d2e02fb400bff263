/*
 * Forwards three levels of link clicks to whichever ISharedPageControl is current; replacing
 * CurrentPage sends later clicks to the new page.
 */
namespace com.ibm.team.foundation.ui
{
    public class BrowseLinksHandler
    {

        public BrowseLinksHandler(ISharedPageControl pageControl)
        {
            CurrentPage = pageControl;
        }

        /// <summary>
        /// Not null-checked, so each click method needs a page to be set.
        /// </summary>
        public ISharedPageControl CurrentPage { get; set; }

        public void OnClickFirstLevelLink()
        {
            this.CurrentPage.OnClickFirstLevelLink();
        }

        public void OnClickSecondLevelLink()
        {
            this.CurrentPage.OnClickSecondLevelLink();
        }

        public void OnClickThirdLevelLink()
        {
            this.CurrentPage.OnClickThirdLevelLink();
        }
    }
}
