/*
 * Input control for one build property's fields plus an edit-value button whose visibility,
 * enabled state and click handlers are set by the hosting window through its public methods.
 */
namespace com.ibm.team.build.ui
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BuildPropertyControl.xaml
    /// </summary>
    public partial class BuildPropertyControl : UserControl
    {
        public BuildPropertyControl()
        {
            InitializeComponent();
            // The button starts collapsed and disabled until a host shows it, as for hidden
            // values.
            this.SetEditValueButtonVisibility(Visibility.Collapsed, false);
        }

        public void SetEditValueButtonVisibility(Visibility visibility, bool isEnabled)
        {            
            this.editValueBtn.IsEnabled = isEnabled;
            this.editValueBtn.Visibility = visibility;
        }

        public void SetEditValueButtonActionHandler(RoutedEventHandler editValueBtnClick)
        {
            this.editValueBtn.Click += editValueBtnClick;
        }

        public void RemoveEditValueButtonActionHandler(RoutedEventHandler editValueBtnClick)
        {
            this.editValueBtn.Click -= editValueBtnClick;
        }

        private void propHidden_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
