namespace com.ibm.team.build.client.wrappers.tests
{
    /// <summary>
    /// One JUnit test case: whether it erred or failed, time (milliseconds), run order, and the
    /// content ids of its error and failure texts ("" when it has none).
    /// </summary>
    public class JUnitTestCaseWrapper
    {
        public JUnitTestCaseWrapper()
        {
            ErrorContentId = string.Empty;
            FailureContentId = string.Empty;
        }

        public string Name { get; set; }
        public bool Error { get; set; }
        public bool Failure { get; set; }
        public long TimeTaken { get; set; }
        public long RunOrder { get; set; }
        public string ErrorContentId { get; set; }
        public string FailureContentId { get; set; }
    }
}
