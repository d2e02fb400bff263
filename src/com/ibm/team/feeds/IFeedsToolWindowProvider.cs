namespace com.ibm.team.feeds
{
    /// <summary>The package that makes feed windows (one tool window per opened channel).</summary>
    public interface IFeedsToolWindowProvider
    {
        FeedsToolWindow CreateFeedsToolWindow();
    }
}
