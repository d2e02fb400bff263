/*
 * Observable collection of tree items, adding nothing to the base collection.
 */
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadRepoWSTreeItems : ObservableCollection<TreeItem>
    {

    }
}
