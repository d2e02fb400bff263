/*
 * Reads the install, bin, JRE and help paths from the install registry once, in the static
 * constructor. The same constructor registers an AssemblyResolve handler on the current app
 * domain. The handler runs only after normal probing fails, and only once some member has
 * triggered the static constructor. IsAssemblyLoaded checks the simple names of assemblies already
 * loaded.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.core.utils
{
    public class AssemblyUtils
    {
        private static readonly AppDomain currentDomain;
        private static readonly String installBinPath;
        public static string InstallPath { get; private set; }
        public static string JREBinPath { get; private set; }
        public static string HelpPath { get; private set; }

        static AssemblyUtils()
        {
            InstallPath = ClientEnvironment.CurrentApplicationInstallRegistry.InstallPath;
            installBinPath = ClientEnvironment.CurrentApplicationInstallRegistry.InstallBinPath;
            JREBinPath = ClientEnvironment.CurrentApplicationInstallRegistry.JREBinPath;
            HelpPath = ClientEnvironment.CurrentApplicationInstallRegistry.HelpPath;

            currentDomain = AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += ResolveAssemblyEventHandler;
        }

        // Event Handler
        private static Assembly ResolveAssemblyEventHandler(object sender, ResolveEventArgs args)
        {

            RTCTrace.Msg(TraceLevel.Info, "Resolving... " + args.Name); //$NON-NLS-1$
            Assembly selectedAssembly = null;
            String[] assemblyInfo = args.Name.Split(new char[] { ',' });
            // Tries the simple name as a file path relative to the current directory first.
            if (File.Exists(assemblyInfo[0]))
            {
                selectedAssembly = Assembly.LoadFrom(assemblyInfo[0]);
            }
            else
            {
                if (!String.IsNullOrEmpty(assemblyInfo[0]) && !String.IsNullOrEmpty(installBinPath))
                {
                    // Then looks for name plus .dll in the install bin folder; returning null
                    // tells the runtime that resolution failed.
                    String fileAssemblyName = Path.Combine(installBinPath, assemblyInfo[0]) + ".dll";  //$NON-NLS-1$
                    if (File.Exists(fileAssemblyName))
                    {
                        selectedAssembly = Assembly.LoadFrom(fileAssemblyName);
                    }
                }
            }
            return selectedAssembly;
        }

        public static Boolean IsAssemblyLoaded(String assemblyName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                // Exact, case-sensitive match on the simple name only, ignoring version and
                // culture.
                if (assembly.GetName().Name.Equals(assemblyName))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
