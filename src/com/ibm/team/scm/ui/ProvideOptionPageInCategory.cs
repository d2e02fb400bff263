using Microsoft.VisualStudio.Shell;
using System;
using System.Globalization;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Registers a Tools > Options page under a category path of its own choosing (for example
    /// "Source Control\Jazz Source Control"), which the SDK's ProvideOptionPage cannot do: the
    /// key ToolsOptionsPages\&lt;category&gt;\&lt;page&gt; names the page by resource id and points at
    /// the package and the page type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    internal sealed class ProvideOptionPageInCategoryAttribute : RegistrationAttribute
    {
        private readonly Type pageType;
        private readonly string categoryName;
        private readonly string pageName;
        private readonly short pageNameResourceId;

        public ProvideOptionPageInCategoryAttribute(Type pageType, string categoryName, string pageName, short pageNameResourceId)
        {
            this.pageType = pageType;
            this.categoryName = categoryName;
            this.pageName = pageName;
            this.pageNameResourceId = pageNameResourceId;
        }

        public Type PageType { get { return pageType; } }
        public string CategoryName { get { return categoryName; } }
        public string PageName { get { return pageName; } }
        public short PageNameResourceId { get { return pageNameResourceId; } }

        private string KeyName
        {
            get { return string.Format(CultureInfo.InvariantCulture, "ToolsOptionsPages\\{0}\\{1}", categoryName, pageName); }
        }

        public override void Register(RegistrationContext context)
        {
            context.Log.WriteLine(string.Format(CultureInfo.InvariantCulture, "ProvideOptionPageInCategory: ({0} = {1})", KeyName, pageType.FullName));
            Key key = null;
            try
            {
                key = context.CreateKey(KeyName);
                key.SetValue(string.Empty, "#" + pageNameResourceId.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Package", context.ComponentType.GUID.ToString("B"));
                key.SetValue("Page", pageType.GUID.ToString("B"));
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
            context.RemoveKey(KeyName);
        }
    }
}
