/*
 * Wraps an embedded web browser so that HTML can be supplied through the bindable HtmlContent
 * dependency property. Each change of the property pushes the new string into the browser's
 * DocumentText from a static callback. A failure there is traced and then reported to the user
 * instead of being thrown.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for WebBrowserControl.xaml
    /// </summary>
    public partial class WebBrowserControl : UserControl
    {
       public WebBrowserControl()
       {
          InitializeComponent();
       }

       /// <summary>
       /// The default is an empty string, and WPF runs the callback only when the value changes, so
       /// setting the same HTML again does not reload the browser.
       /// </summary>
       public static readonly DependencyProperty HtmlContentProperty =
           DependencyProperty.Register("HtmlContent", typeof(string), typeof(WebBrowserControl),
               new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnHtmlContentChanged)));

       public string HtmlContent
       {
          get { return (string)GetValue(HtmlContentProperty); }
          set { SetValue(HtmlContentProperty, value); }
       }

       private static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
       {
          // The callback is registered only on this type, so d is always a WebBrowserControl here.
          WebBrowserControl control = d as WebBrowserControl;
          try
          {
             control.webBrowser.DocumentText = e.NewValue as string;
          }
          catch (Exception ex)
          {
             // The error is written to the trace before the user is shown a dialog.
             RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WebBrowserControl:OnHtmlContentChanged: Error occurred in loading HtmlDocument" + ex);
             ExceptionHandler.Handle(d, CommonMessages.ERROR_TITLE, CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE, ex);
          }
       }
    }
}
