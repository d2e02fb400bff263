/*
 * Holds one JUnit test class and its cases. The case list is made once in the constructor and can
 * only be filled afterwards, since its setter is private. The counts are set separately, and
 * nothing here checks them against the cases.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    /// <summary>One JUnit test class with its counts, time (milliseconds), run order and cases.</summary>
    public class JUnitTestClassWrapper
    {
        public JUnitTestClassWrapper()
        {
            TestCaseWrappers = new List<JUnitTestCaseWrapper>();
        }

        public string ItemId { get; set; }
        public string TestClassName { get; set; }
        public long TestCount { get; set; }
        public long ErrorCount { get; set; }
        public long FailureCount { get; set; }
        public long TimeTaken { get; set; }
        public long RunOrder { get; set; }
        public List<JUnitTestCaseWrapper> TestCaseWrappers { get; private set; }
    }
}
