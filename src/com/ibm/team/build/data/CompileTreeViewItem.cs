using System.Collections.Generic;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// One node of the compile results tree (component, package, source file or problem), with
    /// its error and warning counts; the handle is the wrapper it shows. Children keeps every
    /// child made, also those the filter hides.
    /// </summary>
    public sealed class CompileTreeViewItem : TreeItem
    {
        public CompileTreeViewItem(CompileTreeViewItem parent, string name, int errorCount, int warningCount, object wrapper)
            : base(name, JUnitTestTreeViewItem.GetResultIconString(errorCount == 0), parent, wrapper)
        {
            ErrorCount = errorCount;
            WarningCount = warningCount;
            Children = new List<CompileTreeViewItem>();
            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }

        public int ErrorCount { get; private set; }
        public int WarningCount { get; private set; }
        public List<CompileTreeViewItem> Children { get; private set; }
    }
}
