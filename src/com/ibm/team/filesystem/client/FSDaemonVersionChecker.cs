/*
 * Asks the filesystem daemon, through a lifecycle REST client, whether its service interfaces
 * match the versions this client expects, and reports each mismatch. CheckVersion turns the static
 * map of interface id to expected version into a request, sends it with getVerifyVersions, and
 * then walks the reply's services. The map is filled once in the static constructor and only read
 * afterwards.
 */
namespace com.ibm.team.filesystem.client
{
    using System.Collections.Generic;

    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.filesystem.rest.client.lifecycle.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.status;

    public class FSDaemonVersionChecker
    {
        /// <summary>
        /// Maps each interface id to the version string the daemon must be compatible with.
        /// </summary>
        private static readonly Dictionary<string, string> versionsToCheck = new Dictionary<string, string>();

        static FSDaemonVersionChecker()
        {
            versionsToCheck["com.ibm.team.filesystem.client.rest.IFilesystemRestClient"] = "2.0.0";
        }

        public static MultiStatus CheckVersion(ILifecycleRestClient client, IProgressMonitor monitor)
        {
            // The array is sized to the key count, and count fills it slot by slot, so every slot
            // holds one map entry.
            var serviceVersionParams = new ServiceVersionParam[FSDaemonVersionChecker.versionsToCheck.Keys.Count];
            var count = 0;
            foreach (var key in FSDaemonVersionChecker.versionsToCheck.Keys) {
                var serviceVersionParam = new ServiceVersionParam();
                serviceVersionParam.interfaceId = key;
                serviceVersionParam.expectedVersion = FSDaemonVersionChecker.versionsToCheck[key];
                serviceVersionParams[count++] = serviceVersionParam;
            }

            var expectedVersionParam = new ExpectedVersionParam();
            expectedVersionParam.services = serviceVersionParams;

            // Errors are added to this status object; if nothing is incompatible, it is returned
            // without any children.
            var multiStatus = new MultiStatus("Filesystem daemon installation has incompatible service interface versions.");

            var compatabilityDTO = client.getVerifyVersions(expectedVersionParam, monitor);
            // A null reply or null service list skips the loop, so the caller gets a status with
            // no errors.
            if (compatabilityDTO is object && compatabilityDTO.Services != null)
            {
                foreach (var entry in compatabilityDTO.Services)
                {
                    var key = entry.Key;
                    // Services the daemon reports that are not in the map are ignored. For the
                    // single entry, an incompatible installed "1.0.0" would add the error
                    // "Expected 2.0.0, is 1.0.0".
                    if (FSDaemonVersionChecker.versionsToCheck.ContainsKey(key) && !entry.Value.Compatible)
                    {
                        var expectedVersion = FSDaemonVersionChecker.versionsToCheck[key];
                        var installedVersion = entry.Value.InstalledVersion;

                        multiStatus.Add(new Status(
                            com.ibm.team.foundation.core.Severity.ERROR,
                            string.Format("Interface {0} is not compatible. Expected {1}, is {2}", key, expectedVersion, installedVersion)
                        ));
                    }
                }
            }

            return multiStatus;
        }
    }
}
