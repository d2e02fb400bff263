namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A page that answers the three levels of links a BrowseLinksHandler passes on.
    /// </summary>
    public interface ISharedPageControl
    {
        void OnClickFirstLevelLink();

        void OnClickSecondLevelLink();

        void OnClickThirdLevelLink();
    }
}
