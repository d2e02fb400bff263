using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// Reads what the web editor shows of a work item read with its attributes.
    /// </summary>
    public static class WorkItemWebEditorUtil
    {
        /// <summary>
        /// The summary is the "summary" attribute's label (null without it); the number is the
        /// work item's Id, else its "id" attribute, else 0.
        /// </summary>
        public static void GetIdAndSummary(WorkItemDTO workItem, out string summary, out int id)
        {
            summary = null;
            id = workItem.Id;
            if (workItem.Attributes == null)
            {
                return;
            }
            foreach (AttributeEntry entry in workItem.Attributes)
            {
                UIItemDTO value = entry.Value as UIItemDTO;
                if (value == null)
                {
                    continue;
                }
                if (entry.Key == "summary")
                {
                    summary = value.Label;
                }
                else if (entry.Key == "id" && id == 0)
                {
                    int.TryParse(value.Id, out id);
                }
            }
        }
    }
}
