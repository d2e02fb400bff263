using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// The few attributes of a work item that pickers and lists show and pass on: its item id and
    /// number, summary, project area, owner, type, state and resolution.
    /// </summary>
    public class WorkItemSummary
    {
        public string ItemId { get; set; }

        public int Id { get; set; }

        public string Summary { get; set; }

        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public string OwnerItemId { get; set; }

        public string Type { get; set; }

        public string State { get; set; }

        public string Resolution { get; set; }
    }
}
