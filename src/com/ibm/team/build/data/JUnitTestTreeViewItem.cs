/*
 * Models one node of the JUnit results tree (component, suite contribution, test class or test
 * case), holding counts, timing, run order and failure text, and formats them as display strings.
 * Property setters raise change notifications. JUnitTestDataProvider builds these nodes level by
 * level, and JUnitTreeViewItemComparer orders siblings through CompareRunOrder and then by name.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.build.util;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.build.resources;


namespace com.ibm.team.build.data
{
	public sealed class JUnitTestTreeViewItem : TreeItem
	{

		/// <summary>
		/// Both -1 sentinels mean no value, and the display properties turn them into empty
		/// strings.
		/// </summary>
		public const long TimeTakenInvalid = -1;
		public const long RunOrderInvalid = -1;

        private string label;
        private long _testCount;
        private long _errorCount;
        private long _failureCount;
		private long _timeTaken = JUnitTestTreeViewItem.TimeTakenInvalid;
		private long _runOrder = JUnitTestTreeViewItem.RunOrderInvalid;
		private string _contentString;
		private JUnitTestItemType _testItemType;


        public string TimeTaken
        {
            get
            {
                // The value is in milliseconds, so 83500 shows as "00:01:23.5"; the .f part keeps
                // tenths of a second.
                return (_timeTaken == TimeTakenInvalid) ? String.Empty :
                    TimeSpan.FromMilliseconds(_timeTaken).ToString("hh\\:mm\\:ss\\.f");
            }
		}

		public string RunOrder
		{
			get
			{
				return (_runOrder == JUnitTestTreeViewItem.RunOrderInvalid) ? String.Empty : _runOrder.ToString();
			}
		}

		public string Label
		{
			// When both Name and label are non-empty, the label gets a "  -  " suffix to set it
			// apart from the name in the row, so "suite" becomes "suite  -  "; otherwise the
			// stored label is returned as is.
			get
			{
				//for fomatting purposes
				string labelstring = (this.Name != null && this.Name != string.Empty && this.label != null && this.label != String.Empty) ? this.label+ "  -  " : this.label;
				return labelstring;
			}
			set
			{
                label = value;
				OnPropertyChanged("Label");

			}
		}

		public long TestCount
		{
			get
			{
				return _testCount;
			}
			set
			{
                _testCount = value;
                OnPropertyChanged("TestCount");

			}
		}

		public long ErrorCount
		{
			get
			{
				return _errorCount;
			}
			set
			{
                this._errorCount = value;
                OnPropertyChanged("ErrorCount");

			}
		}

		public long FailureCount
		{
			get
			{
				return _failureCount;
			}
			set
			{
                this._failureCount = value;
                OnPropertyChanged("FailureCount");

			}
		}

		public string ContentString
		{
			get
			{
				// Null passes through unchanged; otherwise each \n becomes \r\n.
				return (_contentString == null) ? _contentString :_contentString.Replace("\n", "\r\n");
 			}
			set
			{
				_contentString = value;
				OnPropertyChanged("ContentString");

			}
		}

		public string DetailsContentString
		{
			get
			{
				// With no failure text, a test case shows a no-errors message when its failure
				// count is 0 and an unknown-failure message otherwise, and any other node type
				// asks the user to select a test case.
				if (string.IsNullOrEmpty(this.ContentString))
				{
					if (this.TestItemType.Equals(JUnitTestItemType.JUNITTEST_TESTCASE))
					{
						if (this.FailureCount == 0)
						{
							return BuildUIResources.NoErrorsForTestCaseMsg;
						}

						return BuildUIResources.UnknownTestFailureMsg;
					}

					return BuildUIResources.SelectTestCaseForDetailsMsg;
				}

				return ContentString;
			}
		}

		/// <summary>
		/// Holds every child built under this node, whether shown or not; JUnitTestDataProvider
		/// rebuilds the visible items from it when the show-successful flag changes.
		/// </summary>
		public List<JUnitTestTreeViewItem> Children { get; set; }

        public JUnitTestItemType TestItemType
        {
			get
			{
				return _testItemType;
			}

			private set
			{
				_testItemType = value;
			}
        }
          

		public JUnitTestTreeViewItem(JUnitTestTreeViewItem parent, string name, string label,
														  long testCount, long errorCount, long failureCount,
														  long timeTaken, long runOrder, string contentString, JUnitTestItemType type, Object wrapper)
			: base(name, JUnitTestTreeViewItem.GetResultIconString(errorCount == 0 && failureCount == 0), parent, wrapper)
		{

			// The pass or fail icon is chosen once, from the counts given to the constructor;
			// later ErrorCount or FailureCount changes do not swap it.
			this.Label = label;
			this.TestCount = testCount;
			this.ErrorCount = errorCount;
			this.FailureCount = failureCount;
			this.ContentString = contentString;
			this.Children = new List<JUnitTestTreeViewItem>();
			this.TestItemType = type;
			this._timeTaken = timeTaken;
			this._runOrder = runOrder;
		}


		/// <summary>
		/// Gets the result icon string.
		/// </summary>
		/// <param name="pass">if set to <c>true</c> [pass].</param>
		/// <returns>The icon to be displayed as a preceding icon in the tree view item.</returns>
		public static Uri GetResultIconString(bool pass)
		{
			Uri resultstring;

			if (pass)
			{
				resultstring = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED);
			}
			else
			{
				resultstring = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED);
			}

			return resultstring;
		}

		public int CompareRunOrder(JUnitTestTreeViewItem other)
		{
			// A null other sorts first. Equal run orders, including two -1 values, tie. Otherwise
			// 3 against 5 gives -1, so items with no run order come before any non-negative one.
			if (other == null)
			{
				return 1;
			}

			if (this._runOrder == other._runOrder)
			{
				return 0;
			}

			return (this._runOrder > other._runOrder) ? 1:-1;
		}



	} // End of JunitTestTreeViewItem class
}
