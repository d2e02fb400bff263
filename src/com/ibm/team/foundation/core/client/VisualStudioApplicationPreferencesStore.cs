namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Where the extension keeps its preferences inside Visual Studio: the same folders under
    /// %AppData% as the out-of-process browser host (WinFormsApplicationPreferencesStore), so both
    /// processes read one set of preferences.
    /// </summary>
    public class VisualStudioApplicationPreferencesStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder
        {
            get { return "IBM\\Rational\\Team Concert Visual Studio Client\\"; }
        }

        public string PreferencesSubFolder
        {
            get { return "preferences_v1.1"; }
        }
    }
}
