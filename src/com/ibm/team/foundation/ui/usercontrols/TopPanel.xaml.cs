/*
 * Renders a page header with a title, a summary, an optional hyperlink and a message area that
 * swaps the summary for an error or a warning. The title and summary text and styling are
 * properties that raise PropertyChanged, and the panel is the DataContext of the two text blocks
 * that show them. OnError, OnWarning and ClearError each leave exactly one of summary, error panel
 * and warning panel visible. Hyperlink clicks go to an ITopPanelAction that starts as a default
 * handler and can be replaced with SetNavigationHandler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;

using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for TopPanel.xaml
    /// </summary>
    public partial class TopPanel : UserControl, INotifyPropertyChanged
    {
        double titleSize;
        string panelName;
        string panelSummary;
        Brush titleColor;
        FontWeight titleFontWeight;
        Brush summaryColor;
        double summarySize;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a listener is attached.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public double TitleSize
        {
            get { return this.titleSize; }
            set { this.titleSize = value; this.Notify("TitleSize"); }
        }

        [Localizability(LocalizationCategory.Label)]
        public string PanelName
        {
            get { return this.panelName; }
            set { this.panelName = value; this.Notify("PanelName"); }
        }

        [Localizability(LocalizationCategory.Text)]
        public string PanelSummary
        {
            get { return this.panelSummary; }
            set { this.panelSummary = value; this.Notify("PanelSummary"); }
        }

        public Brush TitleColor
        {
            get { return this.titleColor; }
            set { this.titleColor = value; this.Notify("TitleColor"); }
        }

        public FontWeight TitleFontWeight
        {
            get { return this.titleFontWeight; }
            set { this.titleFontWeight = value; this.Notify("TitleFontWeight"); }
        }

        public Brush SummaryColor
        {
            get { return this.summaryColor; }
            set { this.summaryColor = value; this.Notify("SummaryColor"); }
        }

        public double SummarySize
        {
            get { return this.summarySize; }
            set { this.summarySize = value; this.Notify("SummarySize"); }
        }

        /// <summary>
        /// Receives hyperlink clicks; every constructor sets it, so Hyperlink_Click has a handler
        /// before SetNavigationHandler is ever called.
        /// </summary>
        ITopPanelAction panelAction;
        
        public TopPanel()
        {
            InitializeComponent();

            _Text_Block_TopPanelName.DataContext = this;
            _Text_Block_Summary.DataContext = this;

            // Default header styling: black text, normal weight, size 16 for the title and 12 for
            // the summary; ClearError then leaves only the summary shown.
            this.TitleColor = Brushes.Black;
            this.SummaryColor = Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;
            this.TitleSize = 16;
            this.SummarySize = 12;
            this.ClearError();

            panelAction = new NoOpTopPanelActionHandler();
        }

        public TopPanel(string pageTitle, string summary)
        {
            InitializeComponent();

            _Text_Block_TopPanelName.DataContext = this;
            _Text_Block_Summary.DataContext = this;
            // Set through the properties so that any binding on the text blocks shows the given
            // title and summary.
            this.PanelName = pageTitle;
            this.PanelSummary = summary;

            this.TitleColor = Brushes.Black;
            this.SummaryColor = Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;
            this.TitleSize = 16;
            this.SummarySize = 12;
            this.ClearError();

            panelAction = new NoOpTopPanelActionHandler();
        }

        public TopPanel(string pageTitle, string summary, string hyperLinkString) : this(pageTitle, summary)
        {
            // Chains to the two-argument constructor, then shows the link with no tooltip.
            this.SetPageHyperlinkText(hyperLinkString, string.Empty);
        }

        public void SetNavigationHandler(ITopPanelAction handler)
        {
            this.panelAction = handler;
        }

        public void SetPageTitle(string pageTitle)
        {
            // Writes the text block directly, so PanelName keeps its previous value.
            _Text_Block_TopPanelName.Text = pageTitle;
        }

        public void SetPageSummary(string summary)
        {
            _Text_Block_Summary.Text = summary;
        }

        public void SetPageHyperlinkText(string text)
        {
            this.SetPageHyperlinkText(text, string.Empty);
        }

        public void SetPageHyperlinkText(string text, string toolTipText)
        {
            // Clearing first makes each call replace the link text instead of appending to it.
            _HyperLink.Inlines.Clear();
            if (!string.IsNullOrEmpty(text))
            {
                this._Text_Block_Hyperlink.Visibility = Visibility.Visible;
                this._HyperLink.IsEnabled = true;
                // An empty tooltip leaves any tooltip set by an earlier call in place.
                if (!string.IsNullOrEmpty(toolTipText))
                {
                    this._HyperLink.ToolTip = toolTipText;
                }
            }
            else
            {
                // Null or empty text collapses the link so it takes no layout space, and disables
                // it so it cannot be clicked.
                this._Text_Block_Hyperlink.Visibility = Visibility.Collapsed;
                this._HyperLink.IsEnabled = false;
            }
            _HyperLink.Inlines.Add(new Run(text));
        }

        public void OnError(string error)
        {
            // Hidden rather than Collapsed keeps the layout space of the summary and the warning
            // panel while the error is shown.
            _Text_Block_Summary.Visibility = Visibility.Hidden;
            _StackPanel_Warning_Panel.Visibility = Visibility.Hidden;

            _StackPanel_Error_Panel.ErrorText = error;
            _StackPanel_Error_Panel.Visibility = Visibility.Visible;
            
        }

        public void OnWarning(string warning)
        {
            _Text_Block_Summary.Visibility = Visibility.Hidden;
            _StackPanel_Error_Panel.Visibility = Visibility.Hidden;

            _StackPanel_Warning_Panel.WarningText = warning;
            _StackPanel_Warning_Panel.Visibility = Visibility.Visible;

        }

        public void ClearError()
        {
            _StackPanel_Error_Panel.Visibility = Visibility.Hidden;
            _StackPanel_Error_Panel.ErrorText = string.Empty;

            _StackPanel_Warning_Panel.Visibility = Visibility.Hidden;
            _StackPanel_Warning_Panel.WarningText = string.Empty;
            // The summary becomes visible again, which is the resting state the constructors set
            // up.
            _Text_Block_Summary.Visibility = Visibility.Visible;
          
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to the current navigation handler; the panel itself does nothing else on a
            // click.
            this.panelAction.OnHyperLinkClick();
        }	
    }
}
