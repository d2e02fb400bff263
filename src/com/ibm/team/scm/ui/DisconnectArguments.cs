using System.Collections.Generic;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// What a disconnect works on: the sandbox, the share roots in it to disconnect and whether
    /// the IDE's solution is among them.
    /// </summary>
    public class DisconnectArguments
    {
        public string Sandbox { get; set; }

        public IList<string> ShareRoots { get; set; }

        public bool IncludesSolution { get; set; }
    }
}
