using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.build.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{

	/// <summary>
	/// Builds the JUnit results tree with four levels: components, suite contributions, test
	/// classes and test cases. Each level below the root is fetched in the background when its
	/// parent is first expanded. Root items are kept here so the success filter can be reapplied
	/// without another server call.
	/// </summary>
	public sealed class JUnitTestDataProvider
	{

		private bool _showSuccessfulTests;
		private List<JUnitTestTreeViewItem> _rootItems;
		private BuildResultWrapper _brWrapper;
		private JUnitTreeViewItemComparer _comparer = new JUnitTreeViewItemComparer();


		public JUnitTestDataProvider(BuildResultWrapper wrapper)
		{
			_showSuccessfulTests = false;
			_rootItems = new List<JUnitTestTreeViewItem>();
			_brWrapper = wrapper;
		}

		/// <summary>
		/// Create the root level items of the tree from the given JUnit component wrappers.
		/// </summary>
		public List<TreeItem> CreateRootItems(List<JUnitTestComponentWrapper> wrappers)
		{
			List<TreeItem> treeItems = new List<TreeItem>();

			// A null list returns an empty result and leaves the stored roots from an earlier call
			// unchanged.
			if (wrappers == null)
			{
				return treeItems;
			}
			
			// Roots from an earlier call are replaced. Every root is stored, including hidden
			// ones, so GetRootItems can show them when the filter changes.
			_rootItems.Clear();
			foreach (JUnitTestComponentWrapper componentwrapper in wrappers)
			{
				string name = componentwrapper.ComponentName;

				// The server's "no component" marker is shown as localized text.
				if (componentwrapper.ComponentName.Equals("no component"))
				{
					name = BuildUIResources.NoComponent;
				}

				// Components have no run order, so they all compare equal on it and sort by name.
				JUnitTestTreeViewItem treViewItem = CreateTreeViewItem(null, name, String.Empty, componentwrapper.TestCount, componentwrapper.ErrorCount,
				componentwrapper.FailureCount, componentwrapper.TimeTaken, JUnitTestTreeViewItem.RunOrderInvalid, String.Empty, JUnitTestItemType.JUNITTEST_COMPONENT, componentwrapper,
				 new PendingChildrenComputer.GetChildrenInBackground(Component_ChildrenProviders)); 


				if (ShouldShowItem(treViewItem))
				{
					treeItems.Add(treViewItem); 
				}
				_rootItems.Add(treViewItem);
			}

			treeItems.Sort(_comparer);
			return treeItems; 
		}

        /// <summary>
        /// Loads the suite contributions of a component. The progress budget is 100: 2 for the
        /// repository lookup, 58 for the fetch, 5 per suite and 10 at the end. With 6 suites that
        /// is 2 + 58 + 30 + 10 = 100.
        /// </summary>
        private List<TreeItem> Component_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> childItems = new List<TreeItem>();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, 100);

                JUnitTestTreeViewItem jUnitParentTestTreeViewItem = parent as JUnitTestTreeViewItem;

                JUnitTestComponentWrapper testWrapper = jUnitParentTestTreeViewItem.Handle as JUnitTestComponentWrapper;

                // A handle that is not a component wrapper yields no children.
                if (testWrapper == null)
                {
                    return childItems;
                }

                ITeamRepository iTeamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                monitor.Worked(2);

                List<JUnitTestSuiteContributionWrapper> suitewrappers = BuildClient.DefaultInstance.GetBuildResultJUnitTestSuiteContributions(iTeamRepository, testWrapper.ItemIds, new SubProgressMonitor(monitor, 58));
                if (suitewrappers == null)
                {
                    return childItems;
                }

                foreach (JUnitTestSuiteContributionWrapper sw in suitewrappers)
                {

                    JUnitTestTreeViewItem treViewItem = CreateTreeViewItem(jUnitParentTestTreeViewItem, sw.TestContributionName ?? String.Empty, sw.TestContributionLabel,
                    sw.TestCount, sw.ErrorCount, sw.FailureCount, JUnitTestTreeViewItem.TimeTakenInvalid, JUnitTestTreeViewItem.RunOrderInvalid, String.Empty, JUnitTestItemType.JUNITTEST_CONTRIBUTION, sw,
                    new PendingChildrenComputer.GetChildrenInBackground(Contribution_ChildrenProviders));

                    // CreateTreeViewItem has already added the item to the parent's Children, so a
                    // hidden suite can be shown again by RevaluateChildren.
                    if (ShouldShowItem(treViewItem))
                    {
                        childItems.Add(treViewItem);
                    }

                    monitor.Worked(5);
                }

                childItems.Sort(_comparer);

                monitor.Worked(10);

            }
            finally
            {
                // Done runs on every exit, including the early returns and any exception from the
                // server calls.
                monitor.Done();
            }

            return childItems;
        }

		/// <summary>
		/// Creates child tree view items for a test suite contribution item.
		/// </summary>
		/// <param name="parent">The calling object.</param>
		/// <param name="monitor">A monitor object.</param>
		/// <returns>A item list containing the Test Class items that belong to the contribution item.</returns>
		private List<TreeItem> Contribution_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
		{

			List<TreeItem> childItems = new List<TreeItem>();
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, 100);

				JUnitTestTreeViewItem treeItem = parent as JUnitTestTreeViewItem;

				JUnitTestSuiteContributionWrapper suiteWrapper = treeItem.Handle as JUnitTestSuiteContributionWrapper;

				if (suiteWrapper == null)
				{
					return childItems;
				}

				ITeamRepository iTeamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
				monitor.Worked(2);

				List<JUnitTestClassWrapper> testclassWrappers = BuildClient.DefaultInstance.GetBuildResultJUnitTestClassWrappers(iTeamRepository, suiteWrapper.JUnitTestClassItemIds, new SubProgressMonitor(monitor, 58));
				if (testclassWrappers == null)
				{
					return childItems;
				}

				foreach (JUnitTestClassWrapper tw in testclassWrappers)
				{

					// Test classes carry run order and time, so at this level sorting is by run
					// order before name.
					JUnitTestTreeViewItem TestClassItem = CreateTreeViewItem(treeItem, tw.TestClassName, String.Empty,
					tw.TestCount, tw.ErrorCount, tw.FailureCount, tw.TimeTaken, tw.RunOrder, string.Empty, JUnitTestItemType.JUNITTEST_TESTCLASS, tw,
					 new PendingChildrenComputer.GetChildrenInBackground(TestClass_ChildrenProviders));

					if (ShouldShowItem(TestClassItem))
					{
						childItems.Add(TestClassItem);
					}

					monitor.Worked(5);
				}

				childItems.Sort(_comparer);

				monitor.Worked(10);

			}
			finally
			{
				monitor.Done();
			}

			return childItems;
		}

		/// <summary>
		/// Creates child tree view items for a Test Class item.
		/// </summary>
		/// <param name="parent">The calling object.</param>
		/// <param name="monitor">A monitor object.</param>
		/// <returns>
		/// A item list containing the Test Cases that belong to the Test Class item.
		/// </returns>

		private List<TreeItem> TestClass_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
		{
			List<TreeItem> childItems = new List<TreeItem>();

			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, 100);

				JUnitTestTreeViewItem testClassItem = parent as JUnitTestTreeViewItem;

				// Test cases come from the already loaded class wrapper. Only their error and
				// failure texts need server calls.
				List<JUnitTestCaseWrapper> testCaseWrappers = (testClassItem.Handle as JUnitTestClassWrapper).TestCaseWrappers;
				if (testCaseWrappers == null)
				{
					return childItems;
				}

				ITeamRepository iTeamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
				monitor.Worked(2);

				foreach (JUnitTestCaseWrapper tw in testCaseWrappers)
				{
					// Each non-empty content ID costs one server call per test case. An empty ID
					// skips the call.
					string errordata = (!tw.ErrorContentId.Equals(string.Empty)) ? BuildClient.DefaultInstance.GetContentString(iTeamRepository, tw.ErrorContentId) : string.Empty;
					string faildata = (!tw.FailureContentId.Equals(string.Empty)) ? BuildClient.DefaultInstance.GetContentString(iTeamRepository, tw.FailureContentId) : string.Empty;

					// The error text comes first, then the failure text, with a line break only
					// when both are present.
					StringBuilder sb = new StringBuilder();
					if (!string.IsNullOrEmpty(errordata))
					{
						sb.Append(errordata);
					}

					if (!string.IsNullOrEmpty(faildata))
					{
						if (sb.Length != 0)
						{
							sb.AppendLine();
						}
						sb.Append(faildata);
					}

					// Each case counts as one test, and its error and failure flags become counts
					// of 0 or 1. A null method makes the case a leaf with no placeholder.
					JUnitTestTreeViewItem TestCaseItem = CreateTreeViewItem(testClassItem, tw.Name, string.Empty,
					 1, tw.Error ? 1 : 0, tw.Failure ? 1 : 0, tw.TimeTaken, tw.RunOrder, sb.ToString(), JUnitTestItemType.JUNITTEST_TESTCASE, tw, null);

					if (ShouldShowItem(TestCaseItem))
					{
						childItems.Add(TestCaseItem);

					}

					monitor.Worked(5);
				}

				childItems.Sort(_comparer);

				monitor.Worked(10);

			}
			finally
			{
				monitor.Done();
			}

			return childItems;

		}

		/// <summary>
		/// Creates a jUnitTestTreeViewItem and adds it to the children of its parent
		/// </summary>
		/// <param name="Parent">The parent item to which this item will be added. If null, the item is not added to any parent.</param>
		/// <param name="Name">The name.</param>
		/// <param name="Label">The label. </param>
		/// <param name="TestCount">The test count. </param>
		/// <param name="ErrorCount">The error count.</param>
		/// <param name="FailureCount">The failure count.</param>
		/// <param name="TimeTaken">The time taken by the test to execute, if any, or -1 if no value present. </param>
		/// <param name="RunOrder">The run order, or -1 if invalid</param>
		/// <param name="contentString">The content string. </param>
		/// <param name="type">The type of item.</param>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="method">The method which should be used for populating the children.</param>
		/// <returns>A jUnitTestTreeViewItem node.</returns>

		private JUnitTestTreeViewItem CreateTreeViewItem(JUnitTestTreeViewItem parent, string name, string label,
																   long testscount, long errorcount, long failurecount,
																   long timeTaken, long runOrder, string contentString, JUnitTestItemType type, Object wrapper, PendingChildrenComputer.GetChildrenInBackground method)
		{
			JUnitTestTreeViewItem nodeline = new JUnitTestTreeViewItem(parent, name, label, testscount, errorcount, failurecount, timeTaken, runOrder, contentString, type, wrapper);

			// The placeholder child lets the tree show the node as expandable. It carries method
			// as the provider of the real children.
			if (method != null)
			{
				UnresolvedChildrenPlaceholderItem tempItem = new UnresolvedChildrenPlaceholderItem(nodeline);
				tempItem.ChildrenProviders += method;
				nodeline.Add(tempItem);
			}

			// Children records every created child, visible or not. Callers add only the visible
			// ones to the displayed list.
			if (parent != null)
			{
				parent.Children.Add(nodeline);
			}

			return nodeline;
		}

		/// <summary>
		/// Items with no errors and no failures are hidden unless successful tests are shown.
		/// Counts are totals, so a component with one failing case stays visible.
		/// </summary>
		private bool ShouldShowItem(JUnitTestTreeViewItem item)
		{
			if ((!this._showSuccessfulTests) && item.ErrorCount == 0 && item.FailureCount == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only stores the flag. Existing nodes are filtered again only when GetRootItems is
		/// called.
		/// </summary>
		public void SetFlags(bool showSuccessful)
		{
			_showSuccessfulTests = showSuccessful;
		}

		/// <summary>
		/// Reevaluates the children for a given parent against the updated filters
		/// </summary>
		/// <param name="parent">The parent node whose children should be sorted again</param>
		public void RevaluateChildren(JUnitTestTreeViewItem parent)
		{
            // A node whose children were never loaded has an empty Children list. Its displayed
            // items, such as the placeholder, are left as they are.
            if (parent.Children.Count <= 0)
            {
                return;
            }

            // The displayed list is rebuilt from the full Children list, and only visible children
            // are processed recursively.
            parent.Clear();
			List<TreeItem> childItems = new List<TreeItem>();

			foreach (JUnitTestTreeViewItem item in parent.Children)
			{
				if (ShouldShowItem(item))
				{
					childItems.Add(item); 
					RevaluateChildren(item);
				}

			}
			childItems.Sort(_comparer);
			
			foreach (TreeItem item in childItems)
			{
				parent.Add(item);
			}
		}

		/// <summary>
		/// Reapplies the current filter to the stored roots and all loaded descendants without
		/// contacting the server.
		/// </summary>
		internal List<TreeItem> GetRootItems()
		{
			List<TreeItem> treeItems = new List<TreeItem>();
			if (_rootItems == null)
			{
				return treeItems;
			}

			foreach (JUnitTestTreeViewItem item in _rootItems)
			{
				JUnitTestTreeViewItem treeitem = item;
				if (ShouldShowItem(treeitem))
				{
					treeItems.Add(item);
					RevaluateChildren(treeitem);
				}
			}

			treeItems.Sort(_comparer);
			return treeItems;

		}
	}

}
