namespace com.ibm.team.foundation.ui.viewers
{
    /// <summary>Gives a viewer the labels of its elements (see IItemViewerLabelProvider for feed items).</summary>
    public interface ILabelProvider
    {
    }
}
