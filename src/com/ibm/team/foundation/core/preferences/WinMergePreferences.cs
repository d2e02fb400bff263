/*
 * Supplies WinMerge defaults to the compare-tool preference base: a fixed executable path and
 * argument templates for two-way compares, with three-way compare and auto-resolve switched off
 * and their values left empty. Each getter override returns one constant, and CreateInstance
 * returns a new instance of this class.
 */
namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Compare preferences.
    /// </summary>
    public class WinMergePreferences : AbstractCompareToolPreferences
    {
        private const bool DEFAULT_SUPPORTS_COMPARE = true;

        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\WinMerge\WinMergeU.exe";
        /// <summary>
        /// Each ${...} placeholder is wrapped in quotes, so paths and titles containing spaces stay
        /// one argument; /dl and /dr set WinMerge's left and right pane captions, and /wr opens the
        /// right pane read-only.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /wr";
        /// <summary>
        /// Identical to the local template except for the added /lr switch.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /lr /wr";

        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = false;

        /// <summary>
        /// Empty because three-way compare is reported as unsupported.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = @"";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = @"";

        /// <summary>
        /// Auto-Resolve preferences.
        /// </summary>

        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = false;

        /// <summary>
        /// Empty like the three-way values, since auto-resolve defaults to off.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = @"";
        private const string DEFAULT_AUTO_RESOLVE_ARGS = @"";

        /// <summary>
        /// Short fixed tag for this tool, returned as is with no lookup.
        /// </summary>
        public override string KeySuffix()
        {
            return "wm";
        }

        public override string GetDefaultName()
        {
            return "WinMerge"; //$NON-NLS-0$
        }

        /// <summary>
        /// Compare preferences.
        /// </summary>

        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        // Use when this end is on the left
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }
        // Use when this end is on the right
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Auto-Resolve preferences.
        /// </summary>

        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }

        /// <summary>
        /// Builds a new object on each call rather than returning this one, so each caller gets a
        /// separate instance.
        /// </summary>
        public override ICompareToolPreferences CreateInstance()
        {
            return new WinMergePreferences();
        }

        
    }

}
