namespace com.ibm.team.foundation.ui.filters
{
    /// <summary>
    /// Decides for one item of a viewer whether it is shown: an inclusion filter keeps the items
    /// it includes, an exclusion filter removes the items it excludes.
    /// </summary>
    public interface IFilter
    {
        bool Include(object item);

        bool Exclude(object item);
    }
}
