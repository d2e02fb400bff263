/*
 * A single name and value string pair; ParmsResourcePropertyChange holds arrays of these for
 * replacements and changes.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsProperty")]
    public class ParmsProperty : IParameterWrapper
    {
        public String propertyName;
        public String propertyValue;
    }
}
