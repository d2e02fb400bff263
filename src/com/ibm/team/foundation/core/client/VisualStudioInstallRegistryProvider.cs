using System;
using System.IO;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Install locations of the extension inside Visual Studio, found from the folder the
    /// extension's assembly was loaded from: the binaries and the third-party tools (scm tool,
    /// browser host) sit there; the JRE and the help launcher in its jre\bin and help folders when
    /// they were installed.
    /// </summary>
    public class VisualStudioInstallRegistryProvider : IApplicationInstallRegistry
    {
        private readonly string installPath = Path.GetDirectoryName(typeof(VisualStudioInstallRegistryProvider).Assembly.Location);

        public string ThirdPartyFolderPath
        {
            get { return installPath; }
        }

        public string InstallBinPath
        {
            get { return installPath; }
        }

        public string InstallPath
        {
            get { return installPath; }
        }

        public string JREBinPath
        {
            get { return ExistingFolder(Path.Combine(installPath, "jre", "bin")); }
        }

        public string HelpPath
        {
            get { return ExistingFolder(Path.Combine(installPath, "help")); }
        }

        private static string ExistingFolder(string path)
        {
            return Directory.Exists(path) ? path : null;
        }
    }
}
