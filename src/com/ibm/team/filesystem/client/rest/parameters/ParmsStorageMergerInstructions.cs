/*
 * Parameter object pairing a file path with a content type string, both null until set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsStorageMergerInstructions")]
    public class ParmsStorageMergerInstructions : IParameterWrapper
	{ 
		public String filePath;
		public String contentType;
	}    
}
