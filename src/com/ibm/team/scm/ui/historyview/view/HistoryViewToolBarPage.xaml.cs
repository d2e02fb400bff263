/*
 * The toolbar shown in the top row of a HistoryView. Its buttons are bound to HistoryCommands with
 * the toolbar as command target, so the routed commands bubble up to the HistoryView grid, whose
 * command bindings carry them out. It also keeps a capped back menu of earlier inputs, the pin
 * state and the last-refresh text. HistoryViewToolBarProperties is its DataContext and exposes
 * values computed from the owning HistoryView. Because those values are recomputed on every read,
 * NotifyInputChanged must be called after the input changes, as HistoryView.ShowHistory does.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.view
{
	/// <summary>
	/// Interaction logic for HistoryViewToolBarPage.xaml
	/// </summary>
	public partial class HistoryViewToolBarPage : UserControl
	{
		/// <summary>
		/// Owning view; change-set checks and back-menu navigation are passed on to it.
		/// </summary>
		private readonly HistoryView historyView;
		public readonly HistoryViewToolBarProperties toolbarProperties;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public HistoryViewToolBarProperties ToolbarProperties
		{
			get { return toolbarProperties; }
		}

		/// <summary>
		/// Changes only through PinInputButton_Click, and only when AllowPinning is on;
		/// HistoryView.IsPinned reads it.
		/// </summary>
		private bool isPinned = false;
		/// <summary>
		/// Size limit handed to the BackMenuController for the back menu list.
		/// </summary>
		private const int BACK_MENULIST_LIMIT = 15;
		private BackMenuController<IHistoryInput> backMenuControl;
		private System.Collections.ObjectModel.ObservableCollection<BackMenuItem<IHistoryInput>> backList = new System.Collections.ObjectModel.ObservableCollection<BackMenuItem<IHistoryInput>>();

		public HistoryViewToolBarPage(HistoryView historyView)
		{
			this.historyView = historyView;
			InitializeComponent();

			// Replaces the source of the first merged dictionary, so the XAML must declare at
			// least one.
			this.ThemeResourceDictionary.MergedDictionaries[0].Source = ClientEnvironment.ThemeManager.GetResourceDictionaryUri();

			// Must exist before DataContext is assigned below and before HistoryView calls
			// NotifyInputChanged.
			this.toolbarProperties = new HistoryViewToolBarProperties(this.historyView);

			this.helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
			this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;

			SetCommandBindings();

			this.refreshBtnImage.Source = ImagePool.GetImage("refresh.gif", "EnabledIcons/").Source;
			this.backInHistoryImage.Source = ImagePool.GetImage("back.gif", "EnabledIcons/").Source;
			this.inCurrentIncomingFlowTargetImage.Source = ImagePool.GetImage("flow_incoming.gif", "EnabledIcons/").Source;
			this.inCurrentOutgoingFlowTargetImage.Source = ImagePool.GetImage("flow_outgoing.gif", "EnabledIcons/").Source;
			this.isComponentImage.Source = ImagePool.GetImage("histstream.gif", "EnabledIcons/").Source;
			this.allInRepositoryImage.Source = ImagePool.GetImage("histrepo.gif", "EnabledIcons/").Source;
			this.historyGraphImage.Source = ImagePool.GetImage("graphical_baselines.gif", "EnabledIcons/").Source;
			this.pinInputImage.Source = ImagePool.GetImage("pin.gif", "EnabledIcons/").Source;
			this.pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
			// AddToBackMenu and GetLastInput depend on this controller, so they can only be called
			// after construction.
			this.backMenuControl = new BackMenuController<IHistoryInput>(BACK_MENULIST_LIMIT);

			// Toolbar bindings such as the back tooltip and pin visibility resolve against this
			// object.
			this.DataContext = ToolbarProperties;

			this.BackMenu.ItemsSource = backMenuControl.GetObservableCollection();
		}

		/// <summary>
		/// Setting CommandTarget to the toolbar starts routing here. Execute and CanExecute then
		/// bubble to the HistoryView grid's bindings from AddBindings, so buttons enable and
		/// disable according to those handlers.
		/// </summary>
		private void SetCommandBindings()
		{
			this.refreshBtn.Command = HistoryCommands.RefreshView;
			this.backInHistory.Command = HistoryCommands.BackInHistory;
			this.inCurrentIncomingFlowTarget.Command = HistoryCommands.InCurrentIncomingFlowTarget;
			this.inCurrentOutgoingFlowTarget.Command = HistoryCommands.InCurrentOutgoingFlowTarget;
			this.isComponentBtn.Command = HistoryCommands.InComponent;
			this.allInRepositoryBtn.Command = HistoryCommands.AllInRepository;
			this.historyGraphBtn.Command = HistoryCommands.HistoryGraph;

			this.refreshBtn.CommandTarget = this;
			this.backInHistory.CommandTarget = this;
			this.inCurrentIncomingFlowTarget.CommandTarget = this;
			this.inCurrentOutgoingFlowTarget.CommandTarget = this;
			this.isComponentBtn.CommandTarget = this;
			this.allInRepositoryBtn.CommandTarget = this;
			this.historyGraphBtn.CommandTarget = this;
		}

		/// <summary>
		/// The input must not be null because its Description is read. If the controller reports no
		/// older entry header, the tooltip falls back to the generic previous-histories text.
		/// </summary>
		public void AddToBackMenu(IHistoryInput input)
		{
			this.backMenuControl.AddToBackMenu(input, input.Description);
			string oldInput = this.backMenuControl.OldInputMenuItemHeaderValue();
			this.ToolbarProperties.BackButtonToolTip = (oldInput != null) ? oldInput : ScmUIHistoryViewResources.HistoryCommands_show_previous_histories;
			this.BackMenu.ItemsSource = backMenuControl.GetObservableCollection();
		}

		public IHistoryInput GetLastInput()
		{
			return this.backMenuControl.LastInput();
		}

		/// <summary>
		/// Load the history view's current history input from the Back Menu.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClickBackMenu(object sender, RoutedEventArgs e)
		{
			// Both casts assume the click comes from a menu item generated from the back menu
			// collection, whose DataContext is a BackMenuItem.
			MenuItem menuItem = (MenuItem)sender;
			BackMenuItem<IHistoryInput> itemData = (BackMenuItem<IHistoryInput>)menuItem.DataContext;
			// Uses the overload without embedded progress, which loads the stored input again.
			historyView.ShowHistory(itemData.Input);

		}

		/// <summary>
		/// displays RTC help for history(timeline) view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void helpButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.HISTORY);
		}

		/// <summary>
		/// Shows or hides the change set history view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnShowCheckinHistory(object sender, System.Windows.RoutedEventArgs e)
		{
			// The toggle happens only for a single-file change-set input, but notification is
			// always raised so the check icon stays in sync.
			if (CanShowChangeSetHistory)
				historyView.ShowChangeSetHistory(! IsChangeSetHistoryShown());
			this.ToolbarProperties.NotifyInputChanged();
		}

		/// <summary>
		/// Can the change set history be shown for the given history
		/// </summary>
		/// <returns></returns>
		public bool CanShowChangeSetHistory
		{
			get {return historyView.CanShowChangeSetHistory();}
		}
		/// <summary>
		/// A null provider, which ShowHistory sets for any input that cannot show change-set
		/// history, counts as not shown.
		/// </summary>
		private bool IsChangeSetHistoryShown()
		{
			return historyView.ChangeSetHistoryProvider != null && historyView.IsChangeSetHistoryShown;
		}

		public bool IsPagePinned()
		{
			return isPinned;
		}

		/// <summary>
		/// Pins/unpins the history view input.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PinInputButton_Click(object sender, RoutedEventArgs e)
		{
			// With pinning disabled by preference, isPinned stays false whatever the button shows.
			if (! historyView.AllowPinning)
				return;
			// IsChecked is nullable; only an explicit true pins, and null is treated as unpinned.
			if (PinInputButton.IsChecked == true)
			{
				isPinned = true;
				PinInputButton.ToolTip = ScmUIHistoryViewResources.Tooltip_UnpinHistoryView;
				pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_UnpinHistoryView;
			}
			else
			{
				isPinned = false;
				PinInputButton.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
				pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
			}
		}

		/// <summary>
		/// A null message hides the text block (see ClearRefreshTimeStamp). Otherwise the formatted
		/// time, such as a short time string, is put into the LastRefreshedTimeStampMessage format
		/// and shown.
		/// </summary>
		public void UpdateLastRefreshMessage(string message)
		{
			if (message != null)
			{
				this.tblock_lastUpdated.Text = string.Format(ScmUIHistoryViewResources.LastRefreshedTimeStampMessage, message);
				this.tblock_lastUpdated.Visibility = Visibility.Visible;
			}
			else
			{
				this.tblock_lastUpdated.Text = null;
				this.tblock_lastUpdated.Visibility = Visibility.Collapsed;
			}
		}
	}

	/// <summary>
	/// Bindable view model for the toolbar. Most values are read live from the HistoryView instead
	/// of being stored.
	/// </summary>
	public class HistoryViewToolBarProperties : System.ComponentModel.INotifyPropertyChanged
	{
		private readonly HistoryView historyView;

		/// <summary>
		/// Can the change set history be shown for the given history.
		/// </summary>
		public bool CanShowChangeSetHistory
		{
			// Recomputed on each read from the current input; bindings update only after
			// NotifyInputChanged.
			get { return historyView.CanShowChangeSetHistory(); }
		}

		/// <summary>
		/// Tool tip for the back button in the HistoryView
		/// </summary>
		private string backButtonToolTip = ScmUIHistoryViewResources.HistoryCommands_show_previous_histories;
		/// <summary>
		/// The setter raises PropertyChanged even when the value has not changed.
		/// </summary>
		public string BackButtonToolTip
		{
			get { return backButtonToolTip; }
			set
			{
				backButtonToolTip = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackButtonToolTip"));
				}
			}
		}

		/// <summary>
		/// Inform bound controls if there a host history input has changed.
		/// </summary>
		public void NotifyInputChanged()
		{
			// Only these two computed properties are announced; IsChangeSetHistoryShown and
			// PinIconVisibility are not re-queried here.
			OnPropertyChanged("CanShowChangeSetHistory");
			OnPropertyChanged("ShowChangeSetHistoryMenuIcon");
		}

		/// <summary>
		/// Is the change set history shown.
		/// </summary>
		public bool IsChangeSetHistoryShown
		{
			get { return historyView.ChangeSetHistoryProvider != null && historyView.IsChangeSetHistoryShown; }
		}

		/// <summary>
		/// Check/uncheck icon of the show change set history in timeline view
		/// </summary>
		public System.Windows.Media.ImageSource ShowChangeSetHistoryMenuIcon
		{
			get
			{
				// Returns the check image only when history can be shown and is shown; null leaves
				// the menu item without an icon.
				if (CanShowChangeSetHistory && IsChangeSetHistoryShown)
				{
					return ImagePool.GetImage("checked.gif", "Objects/").Source;
				}
				return null;
			}
		}

		/// <summary>
		/// Determine if the "pin/unpin history input" is visible.  The pin functionality in
		/// the history view can be disabled via preference ("allowPinning").
		/// </summary>
		public System.Windows.Visibility PinIconVisibility
		{
			get
				{
				// Collapsed also covers a missing owner, so the pin control never shows without a
				// view.
				if (this.historyView == null || !this.historyView.AllowPinning)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}

		public HistoryViewToolBarProperties(HistoryView historyView)
		{
			this.historyView = historyView;
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises nothing when no binding has subscribed.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
