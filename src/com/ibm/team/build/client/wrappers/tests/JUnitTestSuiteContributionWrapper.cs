using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    /// <summary>
    /// One JUnit test suite contribution: its suite class, counts and the item ids of its test
    /// classes (fetched when it is expanded).
    /// </summary>
    public class JUnitTestSuiteContributionWrapper
    {
        public JUnitTestSuiteContributionWrapper()
        {
            JUnitTestClassItemIds = new List<string>();
        }

        public string ItemId { get; set; }
        public string TestContributionName { get; set; }
        public string TestContributionLabel { get; set; }
        public long TestCount { get; set; }
        public long ErrorCount { get; set; }
        public long FailureCount { get; set; }
        public List<string> JUnitTestClassItemIds { get; private set; }
    }
}
