namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Tab names as the editor knows its tabs: a tab is added under its (translated) name, and
    /// its header is found again by that name.
    /// </summary>
    internal static class NLSTags
    {
        /// <summary>The name a tab was added under, for a translated tab name ("" for none).</summary>
        public static string ResolveTabName(string tabName)
        {
            return tabName == null ? string.Empty : tabName.Trim();
        }
    }
}
