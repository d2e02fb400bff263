using System;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// The version of the Visual Studio the package runs in, read from the shell's DTE (its
    /// Version is "major.minor", e.g. "11.0" for Visual Studio 2012).
    /// </summary>
    public static class VersionUtil
    {
        private static int? majorVersion;

        /// <summary>True in Visual Studio 2012 (version 11) or later; false when the DTE can't be had.</summary>
        public static bool IsVS2012OrHigher
        {
            get { return MajorVersion >= 11; }
        }

        private static int MajorVersion
        {
            get
            {
                if (!majorVersion.HasValue)
                {
                    majorVersion = ReadMajorVersion();
                }
                return majorVersion.Value;
            }
        }

        private static int ReadMajorVersion()
        {
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte == null || string.IsNullOrEmpty(dte.Version))
            {
                return 0;
            }
            string major = dte.Version.Split('.')[0];
            int value;
            return int.TryParse(major, out value) ? value : 0;
        }
    }
}
