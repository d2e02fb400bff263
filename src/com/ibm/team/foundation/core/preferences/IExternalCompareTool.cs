namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// An external compare and merge tool as the compare options read it.
    /// </summary>
    public interface IExternalCompareTool
    {
        string Name { get; }

        string DisplayName { get; }

        string TwoWayExecutable { get; }

        string TwoWayLocalArguments { get; }

        string TwoWayRemoteArguments { get; }

        bool SupportsThreeWayCompare { get; }

        string ThreeWayExecutable { get; }

        string ThreeWayArguments { get; }

        bool SupportsAuto { get; }

        string AutoExecutable { get; }

        string AutoArguments { get; }
    }
}
