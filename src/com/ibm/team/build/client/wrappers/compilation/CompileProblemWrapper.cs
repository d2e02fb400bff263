namespace com.ibm.team.build.client.wrappers.compilation
{
    /// <summary>One compile error or warning: its line and message.</summary>
    public class CompileProblemWrapper
    {
        public int LineNumber { get; set; }
        public string MessageText { get; set; }
        public string SourceText { get; set; }
        public bool IsError { get; set; }
    }
}
