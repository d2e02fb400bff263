/*
 * Shows a modal component picker tied to the given repository and reports the chosen component
 * through SelectedComponent. An OK click or a double-click on a component sets DialogResult from
 * GetSelectedComponent, which also refreshes SelectedComponent. The OK button is enabled only
 * while a non-special component is selected, so callers read SelectedComponent after
 * FetchComponents returns with a true DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.searchui
{
  /// <summary>
  /// Interaction logic for ComponentList.xaml
  /// </summary>
  public partial class ComponentList : Window
  {
    public ComponentList(DependencyObject parent, RepositoryInfo repository, string containerItemId)
    {
      InitializeComponent();
      // Parents the window to its owner before the picker is filled and its events are wired.
      parent.ParentToWin32Window(this);
      Picker.InitPicker(repository);
      Picker.ComponentDoubleClicked += OnFinish;
      Picker.ComponentSelectionChanged += OnSelectionChanged;
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
      DialogResult = GetSelectedComponent();
    }

    public void FetchComponents()
    {
      this.ShowModalDialog();
    }

    private void OnFinish(Object obj, EventArgs args)
    {
      DialogResult = GetSelectedComponent();
    }

    private void OnSelectionChanged(Object obj, EventArgs args)
    {
      // Each selection change re-evaluates the result, so OK follows whether a real component is
      // selected.
      okButton.IsEnabled = GetSelectedComponent();
    }

    // When we have stuff selected, and willing to finish, return true
    private bool GetSelectedComponent()
    {
      SelectedComponent = Picker.ListBox_SearchResult.SelectedItem as ComponentData;
      // Special entries such as placeholder nodes are not valid results even though
      // SelectedComponent still holds them.
      return SelectedComponent != null && !SelectedComponent.IsSpecial;
    }

    public ComponentData SelectedComponent { get; private set; }
  }
}
