/*
 * Presents a baseline in a list box under one label. The label is built at construction from the
 * baseline's id, name and creation-date label through a localized format string, and assigning
 * Handle later does not rebuild it.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_BaselineItem
    {
        private string name;
        private BaselineDTO handle;

        public ListBox_BaselineItem(BaselineDTO handle)
        {
            this.handle = handle;
            string date = DateLabelProvider.GetDateLabelFromTimeStamp(handle.CreationDate);
            this.name = string.Format(SCMUILibraryResources.BaselineListDialogDisplayName, handle.Id, handle.Name, date);
        }

        public String Name
        {
            get { return name; }
        }

        public BaselineDTO Handle
        {
            get { return handle; }
            set { handle = value; }
        }
    }
}
