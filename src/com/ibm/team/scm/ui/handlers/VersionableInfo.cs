namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// A versionable the read access command is given: its item id and type (file, folder or
    /// symbolic link) with the type's namespace.
    /// </summary>
    public class VersionableInfo
    {
        public string ItemID { get; set; }

        public string Type { get; set; }

        public string TypeNamespace { get; set; }
    }
}
