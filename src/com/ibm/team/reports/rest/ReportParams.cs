using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest
{
    /// <summary>
    /// The folders under parentUUID in a project area; flags select which folders.
    /// </summary>
    public class ParamsGetFolderDescriptors : IParameterWrapper
    {
        public string parentUUID;

        public string projectAreaUUID;

        public int flags;
    }

    /// <summary>
    /// The report queries in a folder of a project area; flags select which queries.
    /// </summary>
    public class ParamsGetQueryDescriptors : IParameterWrapper
    {
        public string folderUUID;

        public string projectAreaUUID;

        public int flags;
    }

    public class ParamsSetDefaultQueryDescriptor : IParameterWrapper
    {
        public string queryUUID;
    }

    public class ParamsRenameQueryDescriptor : IParameterWrapper
    {
        public string queryUUID;

        public string name;
    }

    public class ParamsDeleteQueryDescriptor : IParameterWrapper
    {
        public string queryUUID;
    }

    public class ParamsRenameFolderDescriptor : IParameterWrapper
    {
        public string folderUUID;

        public string name;
    }

    public class ParamsDeleteFolderDescriptor : IParameterWrapper
    {
        public string folderUUID;
    }
}
