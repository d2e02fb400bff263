using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.foundation.notificationframework.alerts;

namespace com.ibm.team.foundation.notificationframework.view
{
    /// <summary>
    /// The toast shown in the bottom right corner of the work area for one InfoPop: one entry per
    /// stacked event (image, title, message). Clicking an entry hands its Detail to its
    /// OpenNotificationEventHandler and closes the toast. While the mouse is over it the popup
    /// manager keeps it open. Created (and shown) on the InfoPop's dispatcher by InfoPopAnimator.
    /// </summary>
    public class AlertPopup : Window, IInfoPopChangeListener
    {
        private readonly InfoPop infoPop;
        private readonly StackPanel entries = new StackPanel();
        private bool closing;

        public AlertPopup(InfoPop infoPop)
        {
            this.infoPop = infoPop;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            Topmost = true;
            ShowInTaskbar = false;
            ShowActivated = false;
            Width = InfoPop.INFOPOP_WIDTH;
            SizeToContent = SizeToContent.Height;
            Background = SystemColors.InfoBrush;
            BorderBrush = SystemColors.ActiveBorderBrush;
            BorderThickness = new Thickness(1);

            Button close = new Button
            {
                Content = "r",
                FontFamily = new FontFamily("Marlett"),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            close.Click += (s, e) => ClosePopup();
            DockPanel root = new DockPanel { Margin = new Thickness(4) };
            DockPanel.SetDock(close, Dock.Top);
            root.Children.Add(close);
            root.Children.Add(entries);
            Content = root;

            MouseEnter += (s, e) => infoPop.MouseInPopup = true;
            MouseLeave += (s, e) => infoPop.MouseInPopup = false;
            SizeChanged += (s, e) => PlaceInCorner();
            Closed += PopupClosed;

            FillEntries();
            infoPop.RegisterEventChangeListener(this);
            Show();
        }

        /// <summary>
        /// Closes the toast (asked by the popup manager when the InfoPop times out).
        /// </summary>
        public void ClosePopup()
        {
            if (!closing)
            {
                closing = true;
                Close();
            }
        }

        /// <summary>
        /// An event was stacked on the InfoPop (on a worker thread): rebuild the entries.
        /// </summary>
        public void EventAdded()
        {
            Dispatcher.BeginInvoke(new Action(FillEntries));
        }

        private void FillEntries()
        {
            List<NotificationInfo> events = infoPop.GetEvents();
            NotificationInfo[] snapshot;
            lock (events)
            {
                snapshot = events.ToArray();
            }
            entries.Children.Clear();
            foreach (NotificationInfo info in snapshot)
            {
                entries.Children.Add(CreateEntry(info));
            }
        }

        private UIElement CreateEntry(NotificationInfo info)
        {
            DockPanel entry = new DockPanel { Margin = new Thickness(0, 2, 0, 2), Cursor = Cursors.Hand };
            ImageSource image = LoadImage(info.ImageUrl);
            if (image != null)
            {
                Image icon = new Image { Source = image, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0), VerticalAlignment = VerticalAlignment.Top };
                DockPanel.SetDock(icon, Dock.Left);
                entry.Children.Add(icon);
            }
            StackPanel texts = new StackPanel();
            texts.Children.Add(new TextBlock { Text = info.Title, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            if (!string.IsNullOrEmpty(info.Message))
            {
                texts.Children.Add(new TextBlock { Text = info.Message, TextWrapping = TextWrapping.Wrap });
            }
            entry.Children.Add(texts);
            entry.MouseLeftButtonUp += (s, e) => OpenEvent(info);
            return entry;
        }

        private static ImageSource LoadImage(Uri url)
        {
            if (url == null)
                return null;
            try
            {
                return new BitmapImage(url);
            }
            catch (Exception)
            {
                // A missing image leaves the entry without icon.
                return null;
            }
        }

        private void OpenEvent(NotificationInfo info)
        {
            if (info.OpenNotificationEventHandler != null)
            {
                info.OpenNotificationEventHandler.OpenNotification(info.Detail);
            }
            ClosePopup();
        }

        private void PlaceInCorner()
        {
            Rect area = SystemParameters.WorkArea;
            Left = area.Right - ActualWidth;
            Top = area.Bottom - ActualHeight;
        }

        /// <summary>
        /// Once closed (by the user or on time-out) the InfoPop takes no more events; the popup
        /// manager drops it on its next pass.
        /// </summary>
        private void PopupClosed(object sender, EventArgs e)
        {
            closing = true;
            infoPop.MouseInPopup = false;
            infoPop.State = InfoPop.STATE_DISPOSED;
        }
    }
}
