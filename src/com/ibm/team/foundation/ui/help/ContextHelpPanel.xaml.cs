namespace com.ibm.team.foundation.ui.help
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using com.ibm.team.foundation.ui.resources;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui.wpf;

    /// <summary>
    /// Interaction logic for ContextHelpPanel.xaml
    /// Note that this has one fixed header area and area where multiple help sections can be displayed
    /// </summary>
    public partial class ContextHelpPanel : UserControl, INotifyPropertyChanged, IHelpPanel
    {
        /// <summary>
        /// Raised by Notify; the title TextBlock binds to this panel, so every title property
        /// setter must call Notify for the view to update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Function called when a property value changes
        /// </summary>
        /// <param name="propName"> The name of the property that changed</param>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Page opened by the online help link; the constructor defaults it to the main page.
        /// </summary>
        public ProductHelpUtil.HelpPage HelpPage { get; set; }

        /// <summary>
        /// Size of the title
        /// </summary>
        private double titleSize;

        /// <summary>
        /// Getter and setter method for the title size
        /// </summary>
        public double TitleSize 
        { 
            get
            {
                return titleSize;
            }

            set
            {
                titleSize = value;
                Notify("TitleSize");
            }
        }

        /// <summary>
        /// Name of the help panel
        /// </summary>
        private string panelName;

        /// <summary>
        /// Getter and setter of the name of the help panel
        /// </summary>
        [LocalizabilityAttribute(LocalizationCategory.Label)]
        public string PanelName 
        {
            get
            {
                return panelName;
            }

            set
            {
                panelName = value;
                Notify("PanelName");
            }
        }

        /// <summary>
        /// Color of the panel title
        /// </summary>
        private Brush titleColor;

        /// <summary>
        /// Getter and setter of the panel title
        /// </summary>
        public Brush TitleColor 
        {
            get
            {
                return titleColor;
            }

            set
            {
                titleColor = value;
                Notify("TitleColor");
            }
        }

        /// <summary>
        /// Title font weight
        /// </summary>
        private FontWeight titleFontWeight;

        /// <summary>
        /// Getter and setter for the title font weight
        /// </summary>
        public FontWeight TitleFontWeight 
        {
            get
            {
                return titleFontWeight;
            }

            set
            {
                titleFontWeight = value;
                Notify("TitleFontWeight");
            }
        }

        /// <summary>
        /// This event is fired when the help panel gets closed by the user
        /// Listeners to this event can use this to do additional work if they wish
        /// The caller to whom this event notfies about the help closing is the 
        /// SimpleContextHelpActionHandler
        /// </summary>
        public event EventHandler<EventArgs> HelpClosingEvent;
        
        /// <summary>
        /// Constructor : Loads the component, initializes a default renderer and a colro scheme
        /// The client has to provide actual values for the properties to change the design
        /// </summary>
        public ContextHelpPanel()
        {
            this.InitializeComponent();
            this.HelpPage = ProductHelpUtil.HelpPage.MAIN_PAGE;
            // Only the title block binds to this panel; the rest of the panel, including hosted
            // help content, keeps its inherited DataContext.
            this._Text_Block_Related_Topics.DataContext = this;
            // Default title look; callers can replace any of these through the properties, and
            // each change refreshes the bound title.
            this.TitleColor = Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;
            this.TitleSize = 16;
            this.PanelName = UiUtilsResources.RELATED_TOPICS_TITLE;
            this.GoToHelp_Link.ToolTip = UiUtilsResources.Online_Help_Tooltip;
        }

        /// <summary>
        /// Function to fire the help closing event. The only caller to this function is the close button on the panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Close_OnClick(object sender, RoutedEventArgs e)
        {
             // Inform all the listeners that the help panel is going to close
             if (this.HelpClosingEvent != null)
             {
                  // The panel does not hide itself; listeners decide what closing means, and with
                  // no listener the close button does nothing.
                  this.HelpClosingEvent(this, new EventArgs());
             }
        }

        /// <summary>
        /// API to set the content of the help panel.
        /// </summary>
        /// <param name="helpContent"></param>
        public void SetHelpContent(UIElement helpContent)
        {
            // Each call appends a star-sized row, so repeated calls stack contents vertically and
            // split the height evenly. For example, after three calls there are three rows, each
            // one third of the grid.
            this._Grid_HelpContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Count - 1 is the index of the row just added, so the first content goes to row 0.
            Grid.SetRow(helpContent, _Grid_HelpContent.RowDefinitions.Count -1);
            this._Grid_HelpContent.Children.Add(helpContent);
        }

        /// <summary>
        /// Function to be called when a href on condextual help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGoToHelp(object sender, RoutedEventArgs e)
        {
            // Opens online help at HelpPage, so HelpPage must be set before the user can click the
            // link.
            ProductHelpUtil.ShowRTCHelp(this.HelpPage);
        }
    }
}
