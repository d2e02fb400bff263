namespace com.ibm.team.scm.ui {
    #region Using Directives

    using System.Windows;
    using System.Windows.Navigation;

    #endregion Using Directives

    /// <summary>
    ///   Share Wizard Dialog
    /// </summary>
    public partial class NavigationWindow : System.Windows.Navigation.NavigationWindow {

    }
}
