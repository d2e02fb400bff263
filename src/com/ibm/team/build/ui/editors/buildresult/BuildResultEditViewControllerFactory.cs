/*
 * Provides one lazily created factory instance, built under a static lock, which returns a new
 * build result controller on every CreateController call.
 */
using System.Windows;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.build.ui.editors.buildresult {
	internal sealed class BuildResultEditViewControllerFactory : IRtcEditViewControllerFactory {
		
		private static object lockClass = new object();

		private static BuildResultEditViewControllerFactory instance;

		public static BuildResultEditViewControllerFactory DefaultInstance {
			get {
				lock (lockClass) {
					if (instance == null) {
						instance = new BuildResultEditViewControllerFactory( );
					}
				}
				return instance;
			}
		}
			   		
		#region IRtcEditViewControllerFactory Members

		public RtcEditViewController CreateController( DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact ){
			// A new controller is created on every call and none is cached or reused.
			return new BuildResultEditViewController( parent, uniqueFileName, uniqueDocumentId, newArtifact );
		}
		#endregion
	}
}
