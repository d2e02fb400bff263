/*
 * Displays an HTML string in the hosted Browser by exposing it as the HtmlContent dependency
 * property, which makes it bindable and styleable.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for WebBrowserControl.xaml.
    /// </summary>
    public partial class WebBrowserControl : UserControl
    {
        public WebBrowserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to an empty string; the change callback runs only when the value actually
        /// changes, so the default alone never loads the browser.
        /// </summary>
        public static readonly DependencyProperty HtmlContentProperty =
            DependencyProperty.Register("HtmlContent", typeof(string), typeof(WebBrowserControl),
            new PropertyMetadata(string.Empty, OnHtmlContentChanged));

        public string HtmlContent
        {
            get { return (string)GetValue(HtmlContentProperty); }
            set { SetValue(HtmlContentProperty, value); }
        }

        private static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as WebBrowserControl).Browser.DocumentText = e.NewValue as string;
        }
    }
}
