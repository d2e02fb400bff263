using Microsoft.VisualStudio.Shell;
using System;
using System.Globalization;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Shows a Tools > Options page only while a UI context is active: the context GUID is listed
    /// under ToolsOptionsPages\&lt;category&gt;\&lt;page&gt;\VisibilityCmdUIContexts. The package uses it
    /// so that its options appear only while it is the active source control provider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    internal sealed class ProvideToolsOptionsPageVisibilityAttribute : RegistrationAttribute
    {
        private readonly string categoryName;
        private readonly string pageName;
        private readonly Guid commandUIGuid;

        public ProvideToolsOptionsPageVisibilityAttribute(string categoryName, string pageName, string commandUIGuid)
        {
            this.categoryName = categoryName;
            this.pageName = pageName;
            this.commandUIGuid = new Guid(commandUIGuid);
        }

        public string CategoryName { get { return categoryName; } }
        public string PageName { get { return pageName; } }
        public Guid CommandUIGuid { get { return commandUIGuid; } }

        private string KeyName
        {
            get { return string.Format(CultureInfo.InvariantCulture, "ToolsOptionsPages\\{0}\\{1}\\VisibilityCmdUIContexts", categoryName, pageName); }
        }

        public override void Register(RegistrationContext context)
        {
            context.Log.WriteLine(string.Format(CultureInfo.InvariantCulture, "ProvideToolsOptionsPageVisibility: ({0} = {1})", KeyName, commandUIGuid.ToString("B")));
            Key key = null;
            try
            {
                key = context.CreateKey(KeyName);
                key.SetValue(commandUIGuid.ToString("B"), 1);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            context.RemoveValue(KeyName, commandUIGuid.ToString("B"));
        }
    }
}
