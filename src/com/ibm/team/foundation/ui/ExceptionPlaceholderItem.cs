/*
 * Tree node that holds an exception so it can appear in a tree and be read back through Exception;
 * when no name is given, the resource label ExceptionPlaceholderItem_label is used.
 */
using System;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    public class ExceptionPlaceholderItem : TreeItem
    {
        private readonly Exception e;

        public ExceptionPlaceholderItem(TreeItem parent, Exception e) : this(parent, UiUtilsResources.ExceptionPlaceholderItem_label, e)
        { 
        }

        public ExceptionPlaceholderItem(TreeItem parent, string name, Exception e) : base(name, null, parent)
        {
            this.e = e;
        }

        public Exception Exception
        {
            get
            {
                return e;
            }
        }
    }
}
