namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The host application's folders under %APPDATA%: ApplicationDataFolder ends in a backslash,
    /// PreferencesSubFolder is relative to it.
    /// </summary>
    public interface IApplicationPreferencesStore
    {
        string ApplicationDataFolder { get; }

        string PreferencesSubFolder { get; }
    }
}
