using System.Runtime.Serialization;

namespace com.ibm.team.filesystem
{
    /// <summary>
    /// A symbolic link versionable; name, parent and state come from Versionable.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem")]
    public class SymbolicLink : com.ibm.team.scm.Versionable
    {
        public SymbolicLink() { }
    }
}
