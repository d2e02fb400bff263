using Microsoft.VisualStudio.Shell;
using System;
using System.Globalization;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Registers this package's source control provider with the shell, by its registered name and
    /// the resource id of its display name. The provider GUID is the provider's UI context
    /// (GuidList.guidSccProvider), the service is SccProviderService, the package is the one the
    /// attribute is put on. Writes SourceControlProviders\{provider}: "" = name, Service,
    /// IsPublishSupported; and its Name subkey: "" = display name, Package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    internal sealed class ProvideSourceControlProviderAttribute : RegistrationAttribute
    {
        private readonly string regName;
        private readonly string uiName;

        public ProvideSourceControlProviderAttribute(string regName, string uiName)
        {
            this.regName = regName;
            this.uiName = uiName;
        }

        public string ProviderRegName { get { return regName; } }
        public string ProviderUIName { get { return uiName; } }
        /// <summary>Whether the provider offers "Add to Source Control" from the status bar (IVsSccPublish).</summary>
        public bool IsPublishSupported { get; set; }

        private static string ProviderKey
        {
            get { return string.Format(CultureInfo.InvariantCulture, "SourceControlProviders\\{0}", GuidList.guidSccProvider.ToString("B")); }
        }

        public override void Register(RegistrationContext context)
        {
            context.Log.WriteLine(string.Format(CultureInfo.InvariantCulture, "ProvideSourceControlProvider: ({0} = {1})", ProviderKey, regName));
            Key key = null;
            Key nameKey = null;
            try
            {
                key = context.CreateKey(ProviderKey);
                key.SetValue(string.Empty, regName);
                key.SetValue("Service", GuidList.guidSccProviderService.ToString("B"));
                key.SetValue("IsPublishSupported", IsPublishSupported ? 1 : 0);
                nameKey = key.CreateSubkey("Name");
                nameKey.SetValue(string.Empty, uiName);
                nameKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));
            }
            finally
            {
                if (nameKey != null)
                {
                    nameKey.Close();
                }
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            context.RemoveKey(ProviderKey);
        }
    }
}
