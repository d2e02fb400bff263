using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Globalization;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.annotation.handler;

namespace com.ibm.team.foundation.ui.annotation 
{
    /// <summary>
    /// This is the class that implements the package exposed by this
    /// assembly. The minimum requirement for a class to be considered
    /// a valid package for Visual Studio is to implement the 
    /// Microsoft.VisualStudio.Shell.Interop.IVsPackage interface
    /// and register itself with the shell. 
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideAutoLoad("A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [Guid(GuidList.guidTextMarkerPkgString)]
    public sealed class TextMarkerPackage : Package, IVsShellPropertyEvents {
		/// <summary>
		/// Set only in Initialize, so it stays null until the shell has sited and initialized the
		/// package.
		/// </summary>
		public static TextMarkerPackage Instance = null;

        /// <summary>
        /// Default constructor of the package.
        /// </summary>
        public TextMarkerPackage() {
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "{0}", "Entering constructor for: " + this.ToString()));
		}

		/////////////////////////////////////////////////////////////////////////////
		// Overridden Package Implementation

		/// <summary>
		/// Initialization of the package; this method is called right after the package is sited, so this is the place
		/// where you can put all the initialization code that rely on services provided by VisualStudio.
		/// </summary>

		protected override void Initialize()
		{            
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "{0}", "Entering Initialize() of: " + this.ToString()));
			base.Initialize();
			
			// Advising for shell property changes defers publishing the annotation service until
			// the zombie state ends.
			Instance = this;
			// Don't expose this service until the shell has left the zombie state.
			IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
			
			if (shellService != null)
			{
				// The returned cookie is needed later to unadvise; it is kept in a field for that
				// reason.
				ErrorHandler.ThrowOnFailure(shellService.AdviseShellPropertyChanges(this, out cookie));
			}
			
		}
		
		#region IVsShellPropertyEvents members
        uint cookie;

		/// <summary>
		/// Returns a new FileAnnotator only for IAnnotationServiceProvider requested through this
		/// package's own container; any other request yields null.
		/// </summary>
		private object CreateService(IServiceContainer container, Type serviceType)
		{
			if (container != this)
			{
				return null;
			}
			if ((typeof(IAnnotationServiceProvider) == serviceType))
			{
				return new FileAnnotator();
			}
			return null;
		}

		public int OnShellPropertyChange(int propid, object var)
		{
			// Only the zombie property matters here; other shell property changes are ignored and
			// still answered with S_OK.
			if (((int)__VSSPROPID.VSSPROPID_Zombie) == propid)
			{
				// Reacts only when the zombie flag turns false. The service is promoted to the
				// parent container, then the package stops listening so the service is added just
				// once.
				if (!(bool)var)
				{
					((IServiceContainer)this).AddService(typeof(IAnnotationServiceProvider), new ServiceCreatorCallback(this.CreateService), true);
					
					IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
					
					if (shellService != null)
					{
						ErrorHandler.ThrowOnFailure(shellService.UnadviseShellPropertyChanges(cookie));
					}
					
					// Clearing the cookie marks that no advise subscription is held any more.
					cookie = 0;
				}
			}
			return VSConstants.S_OK;
		}
		#endregion
	}
}
