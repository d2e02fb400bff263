/*
 * Base for each build result editor tab: it keeps the tab key, the shared editor data and a
 * display flag that the controller reads after loading to show or collapse the tab, while
 * subclasses override the virtual hooks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.ui.editors.buildresult {
	internal class BuildEditorContributionTab : UserControl, IDisposable {

		public String Key { get; private set; }

		protected BuildResultEditorData BeData;

		protected bool _displayTab = true;

		public BuildEditorContributionTab() {
		}

		public BuildEditorContributionTab( String name, BuildResultEditorData beData) {
			Key = name;
			BeData = beData;
		}

		public virtual void Initialize( ) {
			
		}
		
		public virtual bool ShouldDisplayTab() {
			return _displayTab;
		}

		public virtual void Dispose() {
		}

		public virtual void DisableTab() {
		}

		public virtual void EnableTab() {
		}
	}
}
