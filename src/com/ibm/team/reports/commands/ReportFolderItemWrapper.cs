/*
 * Holds a reports folder wrapper together with the tree item that shows it, plus a settable new
 * name; the wrapper and item are fixed when it is built.
 */
namespace com.ibm.team.reports.commands
{
    using com.ibm.team.foundation.ui;
    using com.ibm.team.reports.client.wrappers;

    internal class ReportFolderItemWrapper
    {
        public ReportsFolderWrapper Wrapper { get; private set; }

        public TreeItem TreeItem { get; private set; }

        public string NewName { get; set; }

        public ReportFolderItemWrapper(ReportsFolderWrapper wrapper, TreeItem item)
        {
            this.Wrapper = wrapper;
            this.TreeItem = item;
        }
    }
}
