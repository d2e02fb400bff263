using System.Collections.Generic;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// The tools a deliver precondition can name, by tool id: FxCop, a generic command, MSTest,
    /// NUnit, and the always-error tool that carries configuration errors.
    /// </summary>
    public class CodeToolFactory
    {
        public static readonly CodeToolFactory DefaultInstance = new CodeToolFactory();

        private readonly Dictionary<string, ICodeTool> tools = new Dictionary<string, ICodeTool>();

        private CodeToolFactory()
        {
            Register(ToolFxCop.DefaultInstance);
            Register(ToolGeneric.DefaultInstance);
            Register(ToolMSTest.DefaultInstance);
            Register(ToolNUnit.DefaultInstance);
            Register(DummyErrorTool.DefaultInstance);
        }

        private void Register(ICodeTool tool)
        {
            tools[tool.ToolID] = tool;
        }

        private ICodeTool GetTool(string toolId)
        {
            ICodeTool tool;
            return toolId != null && tools.TryGetValue(toolId, out tool) ? tool : null;
        }

        /// <summary>The tool's config read from the precondition's XML; null for an unknown tool id.</summary>
        public ToolConfigData GetConfigData(string toolId, bool overrulable, string toolDataXML)
        {
            ICodeTool tool = GetTool(toolId);
            return tool == null ? null : tool.GetToolData(overrulable, toolDataXML);
        }

        /// <summary>
        /// Runs the tool on the config and returns its advice; a tool whose command is not found
        /// gives its not-found advice instead.
        /// </summary>
        public List<SubOperationData> Analyse(ToolConfigData configData, string toolId)
        {
            ICodeTool tool = GetTool(toolId);
            if (tool == null)
            {
                return null;
            }
            if (!tool.IsToolPathValid(configData))
            {
                SubOperationData notFound = tool.RaiseToolNotFound(configData);
                return notFound == null ? null : new List<SubOperationData> { notFound };
            }
            return tool.Execute(configData, null);
        }
    }
}
