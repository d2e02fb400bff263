using com.ibm.team.foundation.core.client;

namespace com.ibm.team.process.webui.winform
{
    public class WinFormsApplicationPreferencesStore : IApplicationPreferencesStore
    {
        /// <summary>
        /// Both values are relative folder names. This one ends in a backslash and
        /// PreferencesSubFolder does not.
        /// </summary>
        public string ApplicationDataFolder
        {
            // Directory is %AppData%\IBM\Rational\Team Concert Visual Studio Client
            get { return "IBM\\Rational\\Team Concert Visual Studio Client\\"; }
        }

        public string PreferencesSubFolder
        {
            // Directory is %AppData%\IBM\Rational\Team Concert Visual Studio Client\preferences_v1.1
            get { return "preferences_v1.1"; }
        }
    }
}
