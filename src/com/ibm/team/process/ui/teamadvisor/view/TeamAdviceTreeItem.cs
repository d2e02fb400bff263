using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.process.ui.teamadvisor.view
{
    /// <summary>
    /// A node of the Team Advisor tree: an advised operation (Handle = OperationData) with one
    /// child per advice (Handle = SubOperationData). The node shows its text through ToString.
    /// </summary>
    public class TeamAdviceTreeItem : ObservableCollection<TeamAdviceTreeItem>
    {
        private bool selected;
        private bool expanded;

        public TeamAdviceTreeItem()
            : this(null, String.Empty)
        {
        }

        public TeamAdviceTreeItem(AdviseData handle, String text)
        {
            Handle = handle;
            Text = text;
        }

        public AdviseData Handle { get; private set; }

        public String Text { get; private set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Selected"));
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Expanded"));
            }
        }

        /// <summary>
        /// Builds the node of an operation, titled with the operation, and a child per advice,
        /// titled with its message.
        /// </summary>
        public static TeamAdviceTreeItem CreateTreeItem(OperationData operationData)
        {
            TeamAdviceTreeItem item = new TeamAdviceTreeItem(operationData, operationData.OperationTitle);
            foreach (SubOperationData subOperation in operationData.SubOperations)
            {
                item.Add(new TeamAdviceTreeItem(subOperation, subOperation.Message));
            }
            return item;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
