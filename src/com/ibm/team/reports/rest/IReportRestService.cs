using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.reports.dto;

namespace com.ibm.team.reports.rest
{
    /// <summary>
    /// The report calls of the client: report folders and the report queries in them, whether the
    /// user can see any, and renaming, deleting and the default query.
    /// </summary>
    [RestServiceName("com.ibm.team.reports.rest.IReportRestService")]
    public interface IReportRestService : ITeamModelledRestService
    {
        bool getCanSeeReports(IProgressMonitor monitor);

        FolderDescriptorDTO[] getSystemRootFolderDescriptors(IProgressMonitor monitor);

        FolderDescriptorDTO[] getFolderDescriptors(ParamsGetFolderDescriptors parms, IProgressMonitor monitor);

        ReportQueryDescriptorDTO[] getQueryDescriptors(ParamsGetQueryDescriptors parms, IProgressMonitor monitor);

        void postSetDefaultQueryDescriptor(ParamsSetDefaultQueryDescriptor parms, IProgressMonitor monitor);

        void postRenameQueryDescriptor(ParamsRenameQueryDescriptor parms, IProgressMonitor monitor);

        void postDeleteQueryDescriptor(ParamsDeleteQueryDescriptor parms, IProgressMonitor monitor);

        void postRenameFolderDescriptor(ParamsRenameFolderDescriptor parms, IProgressMonitor monitor);

        void postDeleteFolderDescriptor(ParamsDeleteFolderDescriptor parms, IProgressMonitor monitor);
    }
}
