/*
 * Holds one string, the refresh mode; several request types in this namespace embed it as a field.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh")]
    public class ParmsPreOperationRefresh : IValidatingParameterWrapper
    {
        public String refreshMode;
    }
}
