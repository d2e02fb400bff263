/*
 * Presents a baseline set in a list box, copying its name at construction; replacing Handle
 * afterwards leaves Name unchanged.
 */
using System;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_BaselineSetItem
    {
        private string name;
        private BaselineSetWorkingCopy handle;

        public ListBox_BaselineSetItem(BaselineSetWorkingCopy handle)
        {
            this.handle = handle;
            this.name = handle.Name;
        }

        public String Name
        {
            get { return name; }
        }

        public BaselineSetWorkingCopy Handle
        {
            get { return handle; }
            set { handle = value; }
        }
    }
}
