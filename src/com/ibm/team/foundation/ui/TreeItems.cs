/*
 * Named, non-generic TreeItem collection inheriting dispatcher-aware change notification.
 */
namespace com.ibm.team.foundation.ui
{
    public class TreeItems : WorkerThreadObservableCollection<TreeItem>
    {
    }
}
