/*
 * Declares four diagnostics calls on a remote service that is looked up by the attribute's string;
 * three of them return a data object, and the install call returns nothing.
 */
using System;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.rest.client.debug.core;
using com.ibm.team.filesystem.rest.client.debug;


namespace com.ibm.team.filesystem.service.rest
{
 /// <summary>
 /// Diagnostics service of the daemon; its calls take only a progress monitor.
 /// </summary>
 [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.IDebugRestClient")]
  public interface IDebugRestClient {
   /// <summary>
   /// Nothing comes back from this call, so it has succeeded only if no exception is raised.
   /// </summary>
   void postInstall(IProgressMonitor monitor);
   MetronomeRootDTO getMetronomeStatistics(IProgressMonitor monitor);
   StatisticsDTO getStatistics(IProgressMonitor monitor);
   PlatformInformationDTO getDebugInformation(IProgressMonitor monitor);
  }
}
