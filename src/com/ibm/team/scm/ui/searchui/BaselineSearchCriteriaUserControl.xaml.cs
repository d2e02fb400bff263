/*
 * Backs the baseline search criteria form by binding its combos and custom attribute pane to one
 * BaselineSearchCriteriaData and keeping that data and the controls in step. SetInitialInput
 * copies a saved BaselineSearchCriteria into the form. The selection handlers turn placeholder
 * entries into dialogs: the new-repository entry opens a connection dialog, the browse entry opens
 * the ComponentList picker, and the other-user entry opens a contributor picker. Each handler then
 * sets the combo back to what the data object holds as selected. A repository change resets the
 * component and creator choices, and UpdateControls enables the filters only while the selected
 * repository is logged in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.searchui
{
  /// <summary>
  /// Interaction logic for BaselineSearchCriteriaUserControl.xaml
  /// </summary>
  public partial class BaselineSearchCriteriaUserControl : UserControl, INotifyPropertyChanged
  {
    readonly BaselineSearchCriteriaData dataContext;
    /// <summary>
    /// Epoch reference for GetTimeStampFromDate; it has Kind Unspecified, which DateTime.Subtract
    /// ignores, so it acts as 1970-01-01 00:00 UTC when the argument is already UTC.
    /// </summary>
    readonly private DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    /// <summary>
    /// Tracks the state last applied by UserControlIsEnabled so that repeated sets with the same
    /// value do nothing.
    /// </summary>
    private bool userControlIsEnabled = true;

    #region EventHandling

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    public BaselineSearchCriteriaData Data
    {
      get { return dataContext; }
    }

    public BaselineSearchCriteriaUserControl()
    {
      InitializeComponent();
      dataContext = new BaselineSearchCriteriaData();
      // The whole control binds to the shared data object, while each combo below binds to its own
      // sub-collection of it.
      DataContext = dataContext;


      componentCombo.DataContext = dataContext.ComponentData;
      creatorCombo.DataContext = dataContext.CreatorUserData;
      repoCombo.DataContext = dataContext.RepositoryData;
      customAttributesPane.SetData(dataContext.CustomAttributesListSource);

      // Applied once at construction so the filters start disabled until a logged-in repository is
      // selected.
      UpdateControls();
    }

    /// <summary>
    /// Expects searchCriteria to be a BaselineSearchCriteria, and any other type throws on the
    /// cast. If the repository is not already in the list it is added, so the repository combo
    /// always ends with a valid selection.
    /// </summary>
    public void SetInitialInput(ITeamRepository repository, AbstractSearchCriteria searchCriteria)
    {
      // Insert the repository if it's not there
      var index = dataContext.SelectRepository(repository);
      if (index >= 0)
      {
        repoCombo.SelectedIndex = index;
      }
      else
      {
        repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);
      }

      // Initialise the UI
      var criteria = (BaselineSearchCriteria)searchCriteria;
      dataContext.NamePattern = criteria.NamePattern;
      dataContext.NamePatternIgnoreCase = criteria.NamePatternIgnoreCase;

      if (criteria.Component != null)
      {
        var componentFilter = criteria.Component;
        componentCombo.SelectedIndex = dataContext.AddAndSelect(new ComponentData(componentFilter.ComponentItemId, componentFilter.ComponentName));
      }
      else
      {
        // A null component in the criteria resets the component combo to its default entry instead
        // of keeping an earlier choice.
        componentCombo.SelectedIndex = dataContext.ResetComponentData();
      }

      if (criteria.Creator != null)
      {
        creatorCombo.SelectedIndex = dataContext.AddAndSelectUser(new List<ContributorWorkingCopy>
                                                                 {criteria.Creator});
      }
      else
      {
        creatorCombo.SelectedIndex = dataContext.ResetCreatorData();
      }

      if (criteria.ModifiedAfterFilter != null)
      {
        // Stored filters are millisecond timestamps, so a set filter fills and keeps the date
        // picker, while a missing one shows today unchecked and clears the data value.
        createdAfterDate.Value = DateUtils.GetDateFromTimestamp((long)criteria.ModifiedAfterFilter);
      }
      else
      {
        createdAfterDate.Value = DateTime.Today;
        createdAfterDate.Checked = false;

        dataContext.ModifiedAfterDate = null;
      }

      if (criteria.ModifiedBeforeFilter != null)
      {
        createdBeforeDate.Value = DateUtils.GetDateFromTimestamp((long)criteria.ModifiedBeforeFilter);
      }
      else
      {
        createdBeforeDate.Value = DateTime.Today;
        createdBeforeDate.Checked = false;

        dataContext.ModifiedBeforeDate = null;
      }

      // Restore the custom attributes filters
      if (criteria.Filters != null)
      {
        dataContext.CustomAttributesListSource.Clear();
        foreach (var filter in criteria.Filters)
        {
          var customAttributemData = new CustomAttributeData(filter);
          dataContext.CustomAttributesListSource.Add(customAttributemData);
        }
      }
    }

    /// <summary>
    /// Component and creator choices belong to one repository, so both are reset before controls
    /// are re-enabled for the new selection.
    /// </summary>
    private void HandleRepositoryChange()
    {
      componentCombo.SelectedIndex = dataContext.ResetComponentData();
      creatorCombo.SelectedIndex = dataContext.ResetCreatorData();
      UpdateControls();
    }

    public bool RepositoryComboIsEnabled
    {
      get { return repoCombo.IsEnabled; }
      set { repoCombo.IsEnabled = value; }
    }

    /// <summary>
    /// Toggles the repository, component, name, ignore-case, creator and date widgets; the login
    /// button and custom attribute pane are left as they are.
    /// </summary>
    public bool UserControlIsEnabled
    {
      get { return userControlIsEnabled; }
      set
      {
        if (value == userControlIsEnabled)
        {
          return;
        }
        repoCombo.IsEnabled = value;
        
        componentCombo.IsEnabled = value;
        nameBeginsWith.IsEnabled = value;
        ignoreCaseCheckBox.IsEnabled = value;
        creatorCombo.IsEnabled = value;
        createdAfterDate.Enabled = value;
        createdBeforeDate.Enabled = value;
        
        userControlIsEnabled = value;
      }
    }

    private void OnLogin(object sender, RoutedEventArgs e)
    {
      dataContext.LoginToSelectedRespository(this);
    }

    /// <summary>
    /// Setting the combo selection inside this handler can raise SelectionChanged again, so the
    /// data object's SelectedRepository is what decides the final state.
    /// </summary>
    private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
    {
      var selectInfo = GetRepositoryInfo();
      if (selectInfo != null)
      {
        if (selectInfo.IsNewRepository())
        {
          var repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
          if (repository != null)
          {
            repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);
            repoCombo.SelectedItem = dataContext.SelectedRepository;
            HandleRepositoryChange();
          }
          else
          {
            // The connection dialog returned no repository, so the combo goes back to the
            // previously selected repository instead of staying on the placeholder entry.
            repoCombo.SelectedItem = dataContext.SelectedRepository;
          }
        }
        else
        {
          dataContext.SelectedRepository = selectInfo;
          HandleRepositoryChange();
        }
      }
      e.Handled = true;
    }

    /// <summary>
    /// Only the browse entry reacts here, and only while logged in. After the picker closes, the
    /// combo is set to the data's selected component, which is either the newly picked one or the
    /// earlier one if the dialog was not accepted.
    /// </summary>
    private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
    {
      var repositoryInfo = GetRepositoryInfo();
      if (repositoryInfo != null && repositoryInfo.IsLoggedIn())
      {
        var selectedItem = componentCombo.SelectedItem as ComponentData;
        if (selectedItem != null)
        {
          if (selectedItem.IsBrowseNode)
          {
            var list = new ComponentList(this, repositoryInfo, null);
            list.FetchComponents();
            if (list.DialogResult == true)
            {
              dataContext.AddAndSelect(list.SelectedComponent);
            }
            componentCombo.SelectedItem = dataContext.SelectedComponent;
          }
        }
      }

      e.Handled = true;
    }

    private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var selectedItem = creatorCombo.SelectedItem as UserData;
      var repositoryInfo = GetRepositoryInfo();

      // Without a logged-in repository any selection falls back to any user; otherwise the special
      // entries map onto the data object's matching selection calls.
      if (selectedItem != null && repositoryInfo != null && repositoryInfo.IsLoggedIn())
      {
        if (selectedItem.IsOtherUser)
        {
          dataContext.AddAndSelectUser(GetContributors(repositoryInfo.GetRepository()));
        }
        else if (selectedItem.IsCurrentUser)
        {
          dataContext.SelectCurrentUser();
        }
        else if (selectedItem.IsAnyUser)
        {
          dataContext.SelectAnyUser();
        }
      }
      else
      {
        dataContext.SelectAnyUser();
      }

      // Resyncs the combo with the data so a special entry such as other user never remains the
      // visible selection.
      creatorCombo.SelectedItem = dataContext.SelectedCreator;
    }

    private void createdBeforeDate_ValueChanged(object sender, EventArgs e)
    {
      if (createdBeforeDate.Checked)
      {
        // The picked day is truncated to midnight, read as local time, converted to UTC and turned
        // into epoch milliseconds; for example, midnight 2 Jan 1970 in UTC+2 becomes 1 Jan 22:00
        // UTC, which is 79,200,000.
        dataContext.ModifiedBeforeDate = GetTimeStampFromDate(ChangeToBeginningOfDay(createdBeforeDate.Value).ToUniversalTime());
      }
      else
      {
        dataContext.ModifiedBeforeDate = null;
      }
    }

    private void createdAfterDate_ValueChanged(object sender, EventArgs e)
    {
      if (createdAfterDate.Checked)
      {
        dataContext.ModifiedAfterDate = GetTimeStampFromDate(ChangeToBeginningOfDay(createdAfterDate.Value).ToUniversalTime());
      }
      else
      {
        dataContext.ModifiedAfterDate = null;
      }
    }

    private void UpdateControls()
    {
      var repositoryInfo = GetRepositoryInfo();

      if (repositoryInfo != null && repositoryInfo.IsLoggedIn())
      {
        // Runs only in the logged-in branch.
        loginButton.IsEnabled = !repositoryInfo.IsLoggedIn();         // If we're already logged in, let the combo handle things.
        componentCombo.IsEnabled = creatorCombo.IsEnabled = customAttributesPane.IsEnabled = createdBeforeDate.Enabled = createdAfterDate.Enabled = true;
      }
      else
      {
        loginButton.IsEnabled = true;
        componentCombo.IsEnabled = creatorCombo.IsEnabled = customAttributesPane.IsEnabled = createdBeforeDate.Enabled = createdAfterDate.Enabled = false;
      }

      UpdateNameFilterWidgetEnablement();
    }

    private void UpdateNameFilterWidgetEnablement()
    {
      // Ignore-case only matters when there is a name to match, and whitespace-only text counts as
      // empty because GetPrefixName trims it.
      ignoreCaseCheckBox.IsEnabled = !string.IsNullOrEmpty(GetPrefixName());
    }

    private void NamePatternTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
      UpdateNameFilterWidgetEnablement();
    }

    private RepositoryInfo GetRepositoryInfo()
    {
      return dataContext.SelectedRepository;
    }

    private string GetPrefixName()
    {
      // Trimmed text becomes null when empty, for example "   " gives null, so callers test a
      // single case.
      var savedText = nameBeginsWith.Text.Trim();
      if (!string.IsNullOrEmpty(savedText))
      {
        return savedText;
      }
      return null;
    }

    private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
    {
      var dialog = new ContributorSelectionDialog(this, repository, false, SCMUILibraryResources.SelectUser_Title, SCMUILibraryResources.SelectUserForSearch, SCMUILibraryResources.SpecifyUserName_Title);
      dialog.ShowModalDialog();
      // A cancelled or closed dialog gives null instead of a list.
      return dialog.DialogResult == true ? dialog.GetSelectedContributors() : null;
    }

    private static DateTime ChangeToBeginningOfDay(DateTime date)
    {
      return new DateTime(date.Year, date.Month, date.Day);
    }

    private long? GetTimeStampFromDate(DateTime date)
    {
      // Whole milliseconds since the epoch, with the fraction truncated by the cast; for example
      // 1970-01-02 00:00 gives 86,400,000.
      var timespan = (long)date.Subtract(date1970).TotalMilliseconds;
      return timespan;
    }
  }
}
