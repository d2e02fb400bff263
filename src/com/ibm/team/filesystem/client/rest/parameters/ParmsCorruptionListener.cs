using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Registers who is interested in corruption and feedback information
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCorruptionListener")]
    public class ParmsCorruptionListener
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// A key to the listener
        /// </summary>
        public string listenerKey;

        /// <summary>
        /// true: add the listener, false: remove the listener by the given key
        /// </summary>
        public bool addListener;

    }
}
