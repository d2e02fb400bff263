using System;
using System.IO;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The client's version as sent to the server with every request: the product version from
    /// the first line of the install's buildid.txt ("X7.0.0_..." gives "7.0.0"), else the version
    /// of this assembly.
    /// </summary>
    public static class ClientVersion
    {
        private static String headerValue;

        public static String GetClientVersionHeaderValue()
        {
            if (headerValue == null)
            {
                headerValue = ReadBuildFileVersion() ?? typeof(ClientVersion).Assembly.GetName().Version.ToString();
            }
            return headerValue;
        }

        private static String ReadBuildFileVersion()
        {
            if (ClientEnvironment.CurrentApplicationInstallRegistry == null)
            {
                return null;
            }
            try
            {
                String location = EnvironmentUtil.GetBuildFileLocation();
                if (String.IsNullOrEmpty(location) || !File.Exists(location))
                {
                    return null;
                }
                String buildInfo;
                using (StreamReader reader = new StreamReader(location))
                {
                    buildInfo = reader.ReadLine();
                }
                int underscore = buildInfo == null ? -1 : buildInfo.IndexOf('_');
                return underscore > 1 ? buildInfo.Substring(1, underscore - 1) : null;
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
