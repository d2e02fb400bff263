using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// A check box that shows three states (a parent partly ticked is indeterminate) but that a
    /// click only ticks or unticks: from indeterminate or unticked a click ticks it.
    /// </summary>
    public class ThreeStateCheckBox : CheckBox
    {
        public ThreeStateCheckBox()
        {
            IsThreeState = true;
        }

        protected override void OnToggle()
        {
            IsChecked = IsChecked != true;
        }
    }
}
