/*
 * Check strategy in which a checked item stays checked, while an unchecked or indeterminate item
 * becomes indeterminate if any child is checked and unchecked otherwise. The same rule then climbs
 * the parent chain.
 */
namespace com.ibm.team.foundation.ui
{
    using System.Windows.Threading;

    public class AllItemsCheckStrategy : CheckStrategy
    {
        public AllItemsCheckStrategy(Dispatcher dispatcher)
            : base(dispatcher)
        {
        }

        protected override void UpdateGrayState(com.ibm.team.foundation.ui.CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet)
        {
            if (item.IsChecked != true)
            {
                bool? checkState = HasCheckedChildren(item) ? null : false;
                SetCheckedState(item, false, false, checkState);
            }

            if (updateParent)
            {
                CheckboxTreeItem parent = item.Parent as CheckboxTreeItem;
                if (parent != null)
                {
                    // The recursion ends at the root, whose Parent is not a CheckboxTreeItem.
                    UpdateGrayState(parent, true /*updateParent*/, false/*updateChildren*/, false/*isInitialSet*/);
                }
            }
        }
    }
}
