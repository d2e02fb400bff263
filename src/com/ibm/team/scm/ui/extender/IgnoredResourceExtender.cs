/*
 * Extenders for ignored resources: a general one built on the resource extender, and a file one
 * built on the file extender so that ignored files still show file properties. Each adds a reason
 * property that always returns the unknown value, is hidden from property browsing, and never
 * reads the property cache.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui.extender
{
    [System.Runtime.InteropServices.Guid("A46B6819-EFE4-4b61-82D8-CED4071348F4")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class IgnoredResourceExtender : ResourceExtender, IIgnoredResourceExtender
    {
		#region properties
		[jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
		public string IgnoredDueTo
        {
			get { return resources.ScmUIResources.VALUE_UNKNOWN; }
		}
		#endregion properties
    }

    [System.Runtime.InteropServices.Guid("A68AFD4C-C138-4e47-BF84-22107DD1A7BF")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class IgnoredFileResourceExtender : FileResourceExtender, IIgnoredResourceExtender
    {
		#region properties
		[jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
		public string IgnoredDueTo
        {
			get { return resources.ScmUIResources.VALUE_UNKNOWN; }
		}
		#endregion properties
	}
}
