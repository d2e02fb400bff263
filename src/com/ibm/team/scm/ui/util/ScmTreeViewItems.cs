using System.Collections.ObjectModel;

using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui;
using System.Windows;
using Dr=com.ibm.team.repository.common;
using com.ibm.team.process.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;

using Diag = System.Diagnostics;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// An observable collection of scm tree items
    /// </summary>
    public class ScmTreeViewItems : ObservableCollection<ScmTreeItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScmTreeViewItems() : base() 
        {
        }
    }
}
