using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The host's implementations of the environment services, set by the package or program that
    /// starts the client before anything reads them.
    /// </summary>
    public static class ClientEnvironment
    {
        public static IApplicationInstallRegistry CurrentApplicationInstallRegistry { get; set; }

        public static IApplicationPreferencesStore CurrentApplicationPreferencesStore { get; set; }

        public static IPreferenceProvider CurrentPreferenceProvider { get; set; } = new DefaultPreferenceProvider();

        public static IThemeManager ThemeManager { get; set; }

        public static IFeatureManager FeatureManager { get; set; }

        public static ILanguageProvider CurrentLanguageProvider { get; set; }

        public static ModeOfOperation ModeOfOperation { get; set; } = ModeOfOperation.GUI;

        public static ClientContext ClientContext { get; set; } = ClientContext.VisualStudio;
    }
}
