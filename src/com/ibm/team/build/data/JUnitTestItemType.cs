namespace com.ibm.team.build.data
{
    /// <summary>The levels of the JUnit results tree.</summary>
    public enum JUnitTestItemType
    {
        JUNITTEST_COMPONENT,
        JUNITTEST_CONTRIBUTION,
        JUNITTEST_TESTCLASS,
        JUNITTEST_TESTCASE
    }
}
