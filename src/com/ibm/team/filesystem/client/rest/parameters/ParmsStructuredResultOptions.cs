/*
 * Parameter object holding one flag, defaultOptions, a plain Boolean that stays false unless set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsStructuredResultOptions")]
    public class ParmsStructuredResultOptions : IParameterWrapper
    { 
	    public Boolean defaultOptions;
    }
}
