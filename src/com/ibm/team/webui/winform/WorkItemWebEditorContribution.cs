using com.ibm.team.process.ui.web;
using com.ibm.team.webui.winform.query;
using com.ibm.team.webui.winform.workitem;

namespace com.ibm.team.webui.winform
{
    public class WorkItemWebEditorContribution
    {
        /// <summary>
        /// Registers the three browser form types under their editor keys; each key is a name the
        /// registry looks forms up by, so renaming one breaks that lookup.
        /// </summary>
        public static void ContributeWebEditor() {
#pragma warning disable CS0618 // Type or member is obsolete
            BrowserFormsRegistry.DefaultInstance.RegisterBrowserForms("workItem", typeof(WorkItemBrowserForm));
            BrowserFormsRegistry.DefaultInstance.RegisterBrowserForms("workItem_smartcard", typeof(SmarcardCustomizedWorkItemBrowserForm));
            BrowserFormsRegistry.DefaultInstance.RegisterBrowserForms("query", typeof(QueryBrowserForm));
#pragma warning restore CS0618
        }
	}
}
