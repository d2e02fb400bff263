/*
 * Quick edit of one work item's summary. The context turns its stored identifier into either an
 * item id or a number and reads only the id and summary attributes. The dialog starts that read
 * when the window loads, keeps the result in workItem, and shows the summary in a text box. Save
 * sends the edited text with the item id and state id from that read, then raises a
 * work-item-modified event; Cancel only closes. PerformAction depends on Load having set workItem
 * first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// The work item a quick edit opens: its item id, or a location whose last segment is its
    /// number (e.g. "workitem/57"), and the project area it is edited in.
    /// </summary>
    public class LightweightWorkItemEditorContext
    {
        public LightweightWorkItemEditorContext(string workItemId, ProjectAreaWorkingCopy projectArea)
        {
            WorkItemId = workItemId;
            ProjectArea = projectArea;
        }

        public string WorkItemId { get; private set; }

        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        /// <summary>
        /// Reads the work item's summary (and its item id when it was given by number).
        /// </summary>
        internal WorkItemDTO Read(IProgressMonitor monitor)
        {
            string itemId = WorkItemId;
            string number = null;
            // With "workitem/57", the slash is at index 8, "57" parses to 57, and the read goes by
            // number "57" with no item id. A value with no slash, or whose last segment is not an
            // integer, is passed whole as the item id.
            int slash = WorkItemId.LastIndexOf('/');
            int parsed;
            if (slash >= 0 && int.TryParse(WorkItemId.Substring(slash + 1), out parsed))
            {
                itemId = null;
                // The parsed value is re-printed, so a segment such as "007" is sent as "7".
                number = parsed.ToString();
            }
            // Only the "id" and "summary" attributes are requested, from the project area's parent
            // repository.
            return WorkItemClient.DefaultInstance.GetWorkItemAttributes(itemId, number, ProjectArea.Parent, new[] { "id", "summary" }, monitor);
        }
    }

    /// <summary>
    /// Quick edit of a work item: its summary in a small window; Save writes it back, a failed
    /// save keeps the window open.
    /// </summary>
    public class LightweightWorkItemEditorDialog : RTCDialog
    {
        private readonly LightweightWorkItemEditorContext context;
        private readonly TextBox summary;
        private WorkItemDTO workItem;

        public LightweightWorkItemEditorDialog(DependencyObject parent, LightweightWorkItemEditorContext context)
        {
            this.context = context;
            Title = WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
            Width = 450;
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "summary" });
            summary = new TextBox();
            panel.Children.Add(summary);
            panel.Children.Add(WorkItemDialogButtons.Create(this));
            Content = panel;
            // The read runs only once the window has loaded, so a failed read is reported over the
            // open window and then closes it.
            Loaded += delegate { Load(); };
            WPFUtil.ParentToWin32Window(parent, this);
        }

        private void Load()
        {
            try
            {
                workItem = context.Read(new NullProgressMonitor());
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(this, Title, WorkItemUIResourceUtil.ErrorFetchingWorkItems, e);
                Close();
                return;
            }
            // With no attributes, the text box stays empty and the title keeps the menu text.
            if (workItem.Attributes != null)
            {
                foreach (AttributeEntry entry in workItem.Attributes)
                {
                    UIItemDTO value = entry.Value as UIItemDTO;
                    if (value != null && entry.Key == "summary")
                    {
                        summary.Text = value.Label;
                    }
                    else if (value != null && entry.Key == "id")
                    {
                        // The title uses whatever is in the text box at this point. If the "id"
                        // entry comes before "summary", the title is built before the summary is
                        // filled in.
                        Title = string.Format(WorkItemUIResourceUtil.WorkItemLabel, value.Id, summary.Text);
                    }
                }
            }
        }

        public override void PerformAction()
        {
            // Until Load has stored a work item, Save does nothing and the window stays open.
            if (workItem == null)
            {
                return;
            }
            try
            {
                ITeamRepository repository = context.ProjectArea.Parent;
                // Only the summary is written, with the state id captured when the dialog loaded.
                WorkItemClient.DefaultInstance.SaveWorkItem(workItem.ItemId, workItem.StateId, repository, new[] { "summary" }, new[] { summary.Text }, null, null, null, new NullProgressMonitor());
                // Listeners hear of the change only after the save call returns without throwing.
                WorkItemEventMediator.DefaultInstance.RaiseOnWorkItemModified(new[] { new WorkItemHistoryWrapper(workItem.ItemId, summary.Text, workItem.Id, repository) });
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(this, Title, com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.OperationFailedMessage, e);
                return;
            }
            Close();
        }

        public override void CancelAction()
        {
            // Closes without saving, and the edited text is dropped.
            Close();
        }
    }
}
