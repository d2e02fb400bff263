/*
 * Collects one extra log path for diagnostic bundles from a debug REST client that a lazily
 * created singleton holds. Creating the singleton subscribes its handler to
 * Logger.FireContributePaths. One of the registerEventListener overloads must then create the
 * debug client, and until that happens the handler adds nothing. registerIFSEventListener
 * separately creates a filesystem REST client under its own lock and flag.
 */
using System;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.client
{
    public class ContributeLogPaths {
        /// <summary>
        /// Guards only the filesystem client setup; the debug client setup and the singleton itself
        /// share lockInstance instead.
        /// </summary>
        private static object defaultCFAlockInstance = new object();
        private static object lockInstance = new object();
        private static bool bDefaultCFAInitialized = false;
        private static bool bInitialized = false;
        private static ContributeLogPaths instance = null;
        /// <summary>
        /// Runs once, because only Instance creates the object and it does so under lockInstance,
        /// so the handler is subscribed exactly once.
        /// </summary>
        private ContributeLogPaths() { Logger.FireContributePaths += new EventHandler<EventArgs>(contributePaths); }

        private IFilesystemRestClient defaultCFAclient;
        private IDebugRestClient client;

        public static void registerIFSEventListener() {
            lock (defaultCFAlockInstance)
            {
                // This client will bootstrap the SPI Client connection. If configuration is not valid, the given exception will cause UI to popup.
                if (bDefaultCFAInitialized == false) {
                    // If creating the client throws, the flag below stays false, so the next call
                    // tries again.
                    ContributeLogPaths.Instance.defaultCFAclient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(null);
                    bDefaultCFAInitialized = true;
                }
            }
        }

        public static void registerEventListener()
        {
            lock (lockInstance)
            {
                // Both overloads share this flag, so only the first successful call picks the
                // client; a later call with a different localFileArea does nothing.
                if (bInitialized == false)
                {
                    ContributeLogPaths.Instance.client = FSServiceInterfaceManager.DefaultInstance.GetDebugRestClient(null);
                    ContributeLogPaths.Instance.client.postInstall(null);
                    // Set only after postInstall returns, so a failure there leaves setup open to
                    // a retry.
                    bInitialized = true;
                }
            }
        }

        public static void registerEventListener(String localFileArea)
        {
            lock (lockInstance)
            {
                if (bInitialized == false)
                {
                    ContributeLogPaths.Instance.client = FSServiceInterfaceManager.DefaultInstance.GetDebugRestClient(localFileArea, null);
                    ContributeLogPaths.Instance.client.postInstall(null);
                    bInitialized = true;
                }
            }
        }

        public static ContributeLogPaths Instance {
            get {
                lock (lockInstance)
                {
                    if(instance == null)
                        instance = new ContributeLogPaths();

                    return instance;
                }
            }
        }

        void contributePaths(object sender, EventArgs e)
        {
            // Adds the user configuration path that the debug client reports to the diagnostic zip
            // each time a bundle is built, once the debug client has been created.
            IDebugRestClient debugClient = ContributeLogPaths.instance.client;
            if (debugClient == null)
                return;
            Logger.AddLogFileToZip(debugClient.getDebugInformation(null).UserConfigurationPath);
        }
    }
}
