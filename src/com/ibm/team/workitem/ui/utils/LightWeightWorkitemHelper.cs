using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// What a new work item is created in: its project area and type, and the summary and
    /// description it starts with.
    /// </summary>
    public class LightweightWorkItemCreationContext
    {
        public LightweightWorkItemCreationContext(ProjectAreaWorkingCopy projectArea)
        {
            ProjectArea = projectArea;
        }

        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        public bool IsProjectAreaSet
        {
            get { return ProjectArea != null && ProjectArea.DTO != null; }
        }

        public UIItemDTO WorkItemType { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Gives the dialog that creates a work item; once it closed with true, CreatedWorkItem is
    /// the work item it saved.
    /// </summary>
    public interface ILightWeightWorkitemUIProvider
    {
        Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context);

        WorkItemSummary CreatedWorkItem { get; }
    }

    public static class LightWeightWorkitemHelper
    {
        private static ILightWeightWorkitemUIProvider provider = new LightWeightWorkitemUIProvider();

        public static ILightWeightWorkitemUIProvider LightWeightWorkitemUIProvider
        {
            get { return provider; }
            set { provider = value; }
        }

        /// <summary>
        /// Saves a new work item of the type in the project area with this summary and
        /// description; returns it as a summary (number and item id as the server gave them).
        /// </summary>
        public static WorkItemSummary CreateWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string summary, string description, IProgressMonitor monitor)
        {
            OperationReportDTO report = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, typeId, null,
                new[] { "summary", "description" }, new[] { summary ?? string.Empty, description ?? string.Empty }, null, null, null, monitor);
            WorkItemDTO saved = report != null ? report.WorkItem : null;
            if (saved == null)
            {
                throw new System.Exception(WorkItemUIResourceUtil.ERROR_WorkItemCreationFailed);
            }
            return new WorkItemSummary { ItemId = saved.ItemId, Id = saved.Id, Summary = summary, ProjectArea = projectArea, Type = typeId };
        }
    }

    /// <summary>
    /// The default provider: a dialog with the summary and description of the new work item.
    /// </summary>
    internal class LightWeightWorkitemUIProvider : ILightWeightWorkitemUIProvider
    {
        public WorkItemSummary CreatedWorkItem { get; internal set; }

        public Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context)
        {
            CreatedWorkItem = null;
            if (context == null || !context.IsProjectAreaSet || context.WorkItemType == null)
            {
                return null;
            }
            return new LightweightWorkItemCreationDialog(parent, context, this);
        }
    }

    /// <summary>
    /// Edits the summary and description of a new work item; OK saves it, and a failed save keeps
    /// the dialog open.
    /// </summary>
    internal class LightweightWorkItemCreationDialog : RTCDialog
    {
        private readonly LightweightWorkItemCreationContext context;
        private readonly LightWeightWorkitemUIProvider provider;
        private readonly TextBox summary;
        private readonly TextBox description;

        internal LightweightWorkItemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context, LightWeightWorkitemUIProvider provider)
        {
            this.context = context;
            this.provider = provider;
            Title = context.WorkItemType.Label;
            Width = 450;
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "summary" });
            summary = new TextBox { Text = context.Summary ?? string.Empty };
            panel.Children.Add(summary);
            panel.Children.Add(new TextBlock { Text = "description", Margin = new Thickness(0, 5, 0, 0) });
            description = new TextBox { Text = context.Description ?? string.Empty, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 120, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            panel.Children.Add(description);
            panel.Children.Add(WorkItemDialogButtons.Create(this));
            Content = panel;
            Loaded += delegate { summary.Focus(); };
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public override void PerformAction()
        {
            if (summary.Text.Trim().Length == 0)
            {
                return;
            }
            try
            {
                provider.CreatedWorkItem = LightWeightWorkitemHelper.CreateWorkItem(context.ProjectArea, context.WorkItemType.Id, summary.Text, description.Text, new NullProgressMonitor());
            }
            catch (System.Exception e)
            {
                ExceptionHandler.Handle(this, Title, WorkItemUIResourceUtil.ERROR_WorkItemCreationFailed, e);
                return;
            }
            base.PerformAction();
        }
    }
}
