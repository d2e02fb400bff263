namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// When the external compare tool is used instead of the compare editor (for compares and for
    /// automatic merges), for which files, and the compare settings kept between compares.
    /// </summary>
    public interface IExternalCompareConfiguration
    {
        bool UseExternalEditor { get; }

        bool UseExternalAuto { get; }

        bool SupportsCompare { get; }

        /// <summary>One of the ExternalCompareToolPreferences constants.</summary>
        int ExternalEditorFilterInstruction { get; }

        string ExternalEditorFilter { get; }

        /// <summary>One of the ExternalCompareToolPreferences constants.</summary>
        int ExternalAutoFilterInstruction { get; }

        string ExternalAutoFilter { get; }

        string CompareProperties { get; set; }
    }
}
