namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// How the read access of an item is worked out; DTOs carry it as a plain int
    /// ("readPermissionMode", zero when missing). The numeric values are not given by any part:
    /// zero, the DTOs' default, is the mode that reads the owner and context, and the others follow
    /// in the order ReadScopeUtils lists them.
    /// </summary>
    public enum ReadPermissionMode
    {
        DefinedByPermissionData = 0,
        OwnerIsTeam = 1,
        UseProvidedAccessGroup = 2
    }
}
