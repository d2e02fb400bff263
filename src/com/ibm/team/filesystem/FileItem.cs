using System.Runtime.Serialization;

namespace com.ibm.team.filesystem
{
    /// <summary>
    /// A file versionable; name, parent and state come from Versionable.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem")]
    public class FileItem : com.ibm.team.scm.Versionable
    {
        public FileItem() { }
    }
}
