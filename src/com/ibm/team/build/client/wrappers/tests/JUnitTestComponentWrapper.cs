using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    /// <summary>
    /// The JUnit results of one component of a build: its counts and the item ids of its test
    /// suite contributions (fetched when the component is expanded).
    /// </summary>
    public class JUnitTestComponentWrapper
    {
        public JUnitTestComponentWrapper()
        {
            ItemIds = new List<string>();
        }

        public string ComponentName { get; set; }
        public long TestCount { get; set; }
        public long ErrorCount { get; set; }
        public long FailureCount { get; set; }
        public long TimeTaken { get; set; }
        public List<string> ItemIds { get; private set; }
    }
}
