/*
 * Declares embedded COM interop types for build error severity levels and for tool windows, which
 * can be looked up by name or reached directly through the error list.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE80
{
	[TypeIdentifier("1a31287a-4d7d-413e-8e32-3b374931bd89", "EnvDTE80.vsBuildErrorLevel")]
	[Guid("E71FE63B-B6D9-47A0-9577-963C84AECCE0")]
	public enum vsBuildErrorLevel
	{
		/// <summary>
		/// Each level is a distinct bit: 1, 2 and 4.
		/// </summary>
		vsBuildErrorLevelLow = 1,
		vsBuildErrorLevelMedium = 2,
		vsBuildErrorLevelHigh = 4
	}

	[Guid("19AC6F68-3019-4D65-8D98-404DFB96B8E2")]
	[DefaultMember("GetToolWindow")]
	[TypeIdentifier]
	[ComImport]
	public interface ToolWindows
	{
		/// <summary>
		/// Dispatch id 0, paired with DefaultMember, makes this the default member, so late-bound
		/// indexing by window name calls it.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetToolWindow([MarshalAs(UnmanagedType.BStr)] string Name);

		[DispId(10)]
		ErrorList ErrorList
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(10)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
