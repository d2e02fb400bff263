namespace com.ibm.team.foundation.ui.annotation
{
	using System;

	/// <summary>
	/// Helper class that exposes all GUIDs used across VS Package.
	/// </summary>
	internal static class GuidList
	{
		/// <summary>
		/// The package GUID string feeds the Guid attribute on TextMarkerPackage, so it must stay a
		/// compile-time constant.
		/// </summary>
		public const string guidTextMarkerPkgString = "e9e257ab-a25b-4119-92a4-71d449f6bb3b";
		public const string guidTextMarkerCmdSetString = "f79a1d09-a9da-4d61-affa-b6ea2da17656";

		public static readonly Guid guidTextMarkerCmdSet = new Guid(guidTextMarkerCmdSetString);
	};
}
