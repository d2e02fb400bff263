/*
 * Names a sandbox path and a log file path; getDump is nullable, so it can be left unset rather
 * than false.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPostValidateSandbox")]
    public class ParmsPostValidateSandbox : IValidatingParameterWrapper
    {
        public String sandboxPath;
        public String logFilePath;
        public Boolean? getDump;
    }
}
