/*
 * A WPF control that shows the current port's description as text above a list of pending port
 * descriptions for its input. The constructor subscribes to the ports-cache mediator, and each
 * cache update reposts ShowPorts to the control's dispatcher. Callers should call
 * UnsubscribeEvents when done, because the mediator's event keeps a reference to this control
 * until then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The port editor's content: for its input (a workspace's component) it lists the current
    /// port and the ports still pending, as the ports cache holds them, and lists them again when
    /// the cache changes. Setting the input raises CaptionChanged with "workspace: component".
    /// </summary>
    public class TabbedPortEditor : UserControl
    {
        private readonly TextBlock currentPort = new TextBlock();
        private readonly ListBox pendingPorts = new ListBox();
        private PortEditorInput input;

        public event EventHandler<PortCaptionEventArgs> CaptionChanged;

        public TabbedPortEditor()
        {
            DockPanel panel = new DockPanel();
            // With DockPanel's default LastChildFill, the pending list is added last and fills the
            // space below the docked text.
            DockPanel.SetDock(currentPort, Dock.Top);
            currentPort.Margin = new Thickness(4);
            panel.Children.Add(currentPort);
            panel.Children.Add(pendingPorts);
            Content = panel;
            PortsCacheEventsMediator.DefaultInstance.PortDataCacheUpdatedEvent += OnPortDataCacheUpdated;
        }

        public PortEditorInput Input
        {
            get { return input; }
            set
            {
                // The input is stored before ShowPorts reads it. Setting null clears both parts of
                // the view but raises no caption.
                input = value;
                ShowPorts();
                // The handler is copied to a local so that an unsubscribe between the null check
                // and the call cannot cause a call through null.
                EventHandler<PortCaptionEventArgs> handler = CaptionChanged;
                if (handler != null && input != null)
                {
                    // For example, workspace "Dev" and component "Core" give the caption "Dev:
                    // Core".
                    handler(this, new PortCaptionEventArgs(input.WorkspaceName + ": " + input.ComponentName));
                }
            }
        }

        /// <summary>Stops listening to the ports cache (the window is being closed).</summary>
        public void UnsubscribeEvents()
        {
            PortsCacheEventsMediator.DefaultInstance.PortDataCacheUpdatedEvent -= OnPortDataCacheUpdated;
        }

        private void OnPortDataCacheUpdated(object sender, EventArgs e)
        {
            // The cache event may be raised off the UI thread. BeginInvoke runs ShowPorts on the
            // control's own dispatcher and does not block the code that raised the event.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(ShowPorts));
        }

        private void ShowPorts()
        {
            // Clearing first means a null input or missing cache data leaves the view empty rather
            // than still showing the previous component's ports.
            pendingPorts.Items.Clear();
            currentPort.Text = string.Empty;
            if (input == null)
            {
                return;
            }
            PortsDataCache cache = PortsDataCache.Instance;
            CurrentPortWrapper current = cache.GetCurrentPort(input.RepositoryUrl, input.WorkspaceItemId, input.ComponentItemId);
            if (current != null)
            {
                currentPort.Text = current.Description;
            }
            // A null array from the cache leaves the pending list empty.
            PortWrapper[] pending = cache.GetPendingPorts(input.RepositoryUrl, input.WorkspaceItemId, input.ComponentItemId);
            if (pending != null)
            {
                foreach (PortWrapper port in pending)
                {
                    pendingPorts.Items.Add(port.Description);
                }
            }
        }
    }
}
