namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// The shell return codes and item id the Team Artifacts hierarchy answers with (the shell
    /// assembly's own NativeMethods is not public).
    /// </summary>
    internal static class NativeMethods
    {
        public const int S_OK = 0;

        public const int DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003);

        public const uint VSITEMID_NIL = unchecked((uint)-1);
    }
}
