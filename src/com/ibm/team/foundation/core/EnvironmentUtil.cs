using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Static helpers that read install paths from the client environment and on/off switches from
    /// environment variables. The path lookups are cached for the life of the process.
    /// </summary>
    public class EnvironmentUtil
    {
        /// <summary>
        /// Cached after the first lookup. A null result from the registry is not cached, so it is
        /// asked again on the next call.
        /// </summary>
        private static string tpLocation;

        /// <summary>
        /// Returns the location of the third party folder containing all the jar files required for the RTC.NET to run.
        /// </summary>
        /// <returns>Path to the Third party folder</returns>
        public static string Get3rdPartyFolderLocation()
        {
            // check if have already located the third party folder
            if (tpLocation != null)
            {
                // A cached value is returned even when it is empty, because the check here is for
                // null only.
                return tpLocation;
            }
            // get the data directory
            tpLocation = ClientEnvironment.CurrentApplicationInstallRegistry.ThirdPartyFolderPath;

            return tpLocation;
        }

        /// <summary>
        /// Unlike the third-party cache, this one treats an empty string as not found and asks the
        /// registry again.
        /// </summary>
        private static String binLocation;

        /// <summary>
        /// Returns the location of the bin folder containing the installed executable
        /// </summary>
        /// <returns>Path to the bin folder</returns>
        public static string GetBinFolderLocation()
        {
            // check if have already located the bin folder
            if (!String.IsNullOrEmpty(binLocation))
            {
                return binLocation;
            }
            // get the bin directory
            binLocation = ClientEnvironment.CurrentApplicationInstallRegistry.InstallBinPath;

            return binLocation;
        }

        /// <summary>
        /// Returns whether test mode is set through the REUSE_WEB_UI_TEST user environment variable.
        /// </summary>
        /// <returns>true if the test mode variable is set to true, otherwise false</returns>
        public static bool GetTestMode()
        {
            // Only the user-scope variable is read, so a value set at process or machine scope
            // does not turn test mode on.
            try
            {
                // get the environment variable indicating test mode
                String testModeValue = Environment.GetEnvironmentVariable(TEST_MODE, EnvironmentVariableTarget.User);

                // The comparison ignores case, so "TRUE" and "True" count as true. Any other text,
                // including "1" or "yes", counts as false.
                if (!String.IsNullOrEmpty(testModeValue) && String.Equals(testModeValue, "true", StringComparison.OrdinalIgnoreCase))
                { return true; }
                else
                { return false; }
            }
            // if an exceptions was encountered we continue in non test mode
            catch (Exception)
            {
                // This only runs when reading the variable throws. An unset variable returns null
                // and goes to the false branch without a trace.
                RTCTrace.Msg(TraceLevel.Warning, "REUSE_WEB_UI_TEST not set");
                return false;
            }
        }

        /// <summary>
        /// Returns the location of buildid.txt file
        /// </summary>
        public static string GetBuildFileLocation()
        {
            // When the bin path is null or empty it is returned unchanged, so callers must check
            // for that before using the result as a file path.
            string location = GetBinFolderLocation();
            if (!string.IsNullOrEmpty(location))
            {
                location = Path.Combine(location, buildFileName);
            }

            return location;
        }

        /// <summary>
        /// Returns the relative application directory
        /// </summary>
        public static string GetRelativeApplicationDirectory()
        {
            return ClientEnvironment.CurrentApplicationPreferencesStore.ApplicationDataFolder;
        }


        /// <summary>
        /// queries whether the client should enable certain features that help in long term filesharing
        /// </summary>
        public static Boolean EnableShareFile
        {
            get
            {
                try
                {
                    Boolean isEnabled = false;
                    // This reads the variable from the process environment, which includes values
                    // inherited from user and machine scope. A missing value or anything TryParse
                    // rejects gives false.
                    String isEnabledStr = Environment.GetEnvironmentVariable("RTC_NET_ENABLE_SHARE_FILE");
                    if (Boolean.TryParse(isEnabledStr, out isEnabled))
                    {
                        return isEnabled;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        private const string TEST_MODE = "REUSE_WEB_UI_TEST";

        private const string buildFileName = "buildid.txt";

        /// <summary>
        /// Indicates whether graphical baseline by default should be opened internally or in system browser
        /// </summary>
        public static Boolean OpenGraphicalBaselineInternally
        {
            get
            {
                try
                {
                    Boolean openInternally = false;
                    // Only "true" or "false", ignoring case and surrounding spaces, are parsed;
                    // anything else gives false.
                    String openInternallyStr = Environment.GetEnvironmentVariable("RTC_NET_OPEN_HISTORY_GRAPH_INTERNALLY");
                    if (Boolean.TryParse(openInternallyStr, out openInternally))
                    {
                        return openInternally;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Indicates whether detailed information (stacktrace) should be shown in exception dialogs
        /// </summary>
        public static Boolean ShowExceptionDetails
        {
            get
            {
                try
                {
                    Boolean showExceptionDetails = false;
                    // Same parsing as the other switches: the stack trace is shown only when the
                    // variable parses as true.
                    String showExceptionDetailsStr = Environment.GetEnvironmentVariable("RTC_NET_EXCEPTION_DETAILS");
                    if (Boolean.TryParse(showExceptionDetailsStr, out showExceptionDetails))
                    {
                        return showExceptionDetails;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
