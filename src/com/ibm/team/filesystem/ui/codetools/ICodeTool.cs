/*
 * Declares what a code tool provides: its ID, settings parsed from XML, a path check, a run that
 * yields advice entries, and an advice for a missing tool.
 */
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.codetools
{
    public interface ICodeTool
    {
        List<SubOperationData> Execute(ToolConfigData configData, IProgressMonitor monitor);

        bool IsToolPathValid(ToolConfigData configData);

        SubOperationData RaiseToolNotFound(ToolConfigData configData);

        string ToolID { get; }

        ToolConfigData GetToolData(bool overrulable, string toolDataXML);
    }
}
