namespace com.ibm.team.build.util
{
    /// <summary>
    /// Paths under a repository URL (which ends with '/') for opening build items in a browser:
    /// the item's resource URI (resource/itemOid/&lt;type&gt;/&lt;item id&gt;), the form
    /// BuildUrlOpenHandler recognises. The definition and engine forms take the repository URL
    /// ({0}), the project area name ({1}, not part of the path) and the item id ({2}).
    /// </summary>
    public static class BuildUIConstants
    {
        public const string BUILD_PRESENTATION_URI = "resource/itemOid/com.ibm.team.build.BuildResult/";
        public const string BUILD_DEFITION_WEB_URI = "{0}resource/itemOid/com.ibm.team.build.BuildDefinition/{2}";
        public const string BUILD_ENGINE_WEB_URI = "{0}resource/itemOid/com.ibm.team.build.BuildEngine/{2}";
    }
}
