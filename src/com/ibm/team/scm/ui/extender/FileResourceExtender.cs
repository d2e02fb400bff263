/*
 * Two property extenders, one for symbolic links and one for files, each add a single grouped
 * property on top of the shared resource extender. Both pass their constructors straight to the
 * base class. Each read of that property wraps the base class's current property data cache in a
 * new properties object, so it shows whichever resource the base cache getter resolves at that
 * moment.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;
using Cache = com.ibm.team.scm.ui.itemssources.IPropertyDataCache;


namespace com.ibm.team.scm.ui.extender
{
	[System.Runtime.InteropServices.Guid("CAB1A468-FC2E-4904-BD2B-A2A2085434F3")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class SymlinkResourceExtender : ResourceExtender, ISymlinkResourceExtender
	{
		/// <summary>
		/// Constructor
		/// </summary>
        public SymlinkResourceExtender()
			: base()
		{
		}

	    /// <summary>
	    /// Passing a ready cache means the base class skips its own property fetch when it is later
	    /// initialised with a path.
	    /// </summary>
	    public SymlinkResourceExtender(Cache cache)
            : base(cache)
	    {
	    }

	    [jazzproperties.GlobalCategory("Jazz"),
         jazzproperties.GlobalDisplayName("SYMBOLIC_LINK_PROPERTIES")]
		public jazzproperties.SymlinkProperties SymlinkProperties
		{
			get
			{
                // A new wrapper is built on every read, so nothing is kept between reads; if no
                // cache can be built, the base getter throws here.
                return new jazzproperties.SymlinkProperties(Cache);
			}
		}
	}

    [System.Runtime.InteropServices.Guid("AFD8A578-DFF2-413f-B6D0-FEE40CFC0357")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class FileResourceExtender : ResourceExtender, IFileResourceExtender
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FileResourceExtender()
            : base()
        {
        }

		public FileResourceExtender(Cache cache)
			: base(cache)
		{
		}

        [jazzproperties.GlobalCategory("Jazz"),
         jazzproperties.GlobalDisplayName("FILE_PROPERTIES")]
        public jazzproperties.FileProperties FileProperties
        {
            get
            {
                // Same pattern as the symlink property: a fresh wrapper over the resolved cache on
                // each read.
                return new jazzproperties.FileProperties(Cache);
            }
        }
    }
}
