/*
 * Holds a work item ID and label for a checked selection dialog, with a fixed work item icon;
 * ToString returns the label, not the ID.
 */
using System;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.workitem.handlers
{
    public class WorkitemInfo : ICheckedSelectionDialogData
    {
        public string ID { get; private set; }
        private readonly string label;

        public Uri Icon
        {
            get { return FilesystemImageCollection.GetImageUri("images\\wi_general.gif"); }
        }


        public WorkitemInfo(string id, string label)
        {
            ID = id;
            this.label = label;
        }

        public override String ToString()
        {
            return this.label;
        }
    }
}
