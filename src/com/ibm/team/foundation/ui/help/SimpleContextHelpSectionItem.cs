namespace com.ibm.team.foundation.ui.help
{
    using System.ComponentModel;

    /// <summary>
    /// This Class represents a single row of the context help panel.
    /// The help band has a header area and a content area
    /// </summary>
    public class SimpleContextHelpSectionItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Header of the row
        /// </summary>
        private string sectionHeaderText;

        /// <summary>
        /// Content of the row
        /// </summary>
        private string sectionText;

        /// <summary>
        /// Getter and Setter for the header
        /// </summary>
        public string SectionHeaderText 
        { 
            get
            {
                return sectionHeaderText;
            }
            set
            {
                sectionHeaderText = value;
                // Raising the change lets a bound section template refresh its header text after
                // the item is already displayed.
                OnPropertyChanged("SectionHeaderText");
            }
        }
        /// <summary>
        /// Getter and setter for the content text
        /// </summary>
        public string SectionText 
        {
            get
            {
                return sectionText;
            }

            set
            {
                sectionText = value;
                OnPropertyChanged("SectionText");
            }
        }
        /// <summary>
        /// Constructor : Takes the values for the header and content areas respectively
        /// </summary>
        /// <param name="header"></param>
        /// <param name="content"></param>
        public SimpleContextHelpSectionItem(string header, string content)
        {
           // Going through the setters raises PropertyChanged, but no listener can be attached
           // during construction, so only the stored values matter here.
           this.SectionHeaderText = header;
           this.SectionText = content;
        }

        /// <summary>
        /// The events that gets fired when a property value changes
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Explicit implementation: subscribers such as the WPF binding engine attach through an
        /// INotifyPropertyChanged reference, while the class surface keeps the event protected.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }
            remove
            {
                this.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Function that gets called whenever a property value changes
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The event is null while nobody has subscribed, so it is only invoked when at least
            // one listener exists.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
