using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;

namespace com.ibm.team.process {
    /// <summary>
    /// This class provides access to Process specific client APIs. 
    /// </summary>
    public class ProcessFactory {

        /// <summary>
        /// Returns the process client. This method provides first point of contact to 
        /// interact with any project and related artifacts in CLM.
        /// </summary>
        /// <returns>The Process Client.</returns>
        public static IProcessClient GetProcessClient() {
            // Every caller shares whatever single client ProcessClient.GetInstance hands out; this
            // factory adds no state of its own.
            return ProcessClient.GetInstance();
        }
    }
}
