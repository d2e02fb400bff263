using Microsoft.VisualStudio.Shell;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// ProvideSolutionPropsAttribute is used to register custom solution properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    internal sealed class ProvideSolutionProps : RegistrationAttribute
    {

        /// <summary>
        /// Fixed when the attribute is constructed. Register and Unregister both build the same key
        /// path from it.
        /// </summary>
        private string propName;
        /// <summary>
        /// Constructs a new <c>ProvideSolutionProps</c> instance.
        /// </summary>
        /// <param name="propName">The name of the custom property we want to provide.</param>
        public ProvideSolutionProps(string propName)
        {
            this.propName = propName;

        }

        /// <summary>
        /// called to register the attribute 
        /// </summary>
        /// <param name="context"></param>
        public override void Register(RegistrationAttribute.RegistrationContext context)
        {
            context.Log.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "ProvideSolutionProps: ({0} = {1})", context.ComponentType.GUID.ToString("B"), PropName));
            Key key = null;

            try
            {
                // Creates SolutionPersistence\<PropName> under the registration root. For example,
                // PropName "X" gives the key SolutionPersistence\X.
                key = context.CreateKey(
                        string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "SolutionPersistence", PropName));
                // The key's default value is the package GUID in braced "B" form, which names the
                // package that owns the property.
                key.SetValue(string.Empty, context.ComponentType.GUID.ToString("B"));
            }
            finally
            {
                // CreateKey can throw before key is assigned, so only a key that was actually
                // opened gets closed.
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// called to unregister the attribute
        /// </summary>
        /// <param name="context"></param>
        public override void Unregister(RegistrationAttribute.RegistrationContext context)
        {
            // Removes exactly the path Register created. Both methods must format it the same way,
            // or uninstall leaves the key behind.
            context.RemoveKey(
              string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "SolutionPersistence", PropName));
        }

        /// <summary>
        /// Gets the Property Name
        /// </summary>
        public string PropName
        {
            get { return propName; }
        }
    }
}
