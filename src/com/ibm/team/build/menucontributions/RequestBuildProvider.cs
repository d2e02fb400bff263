/*
 * Holds one replaceable IBuildProviderInterface in a static field, falling back to a default when
 * none has been assigned. The default creates RequestBuild objects backed by a
 * RequestBuildLogicProvider, reports no property type as rich-editable, and returns null for
 * values read from the user. BuildReqDataWrapper bundles a definition wrapper with a
 * personal-build flag and lists of changed and removed properties.
 */
using com.ibm.team.build.client.wrappers;
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.build.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.menucontributions
{
    public class RequestBuildProvider
    {
        /// <summary>
        /// A static field, so every caller of BuildProvider shares the same instance.
        /// </summary>
        static IBuildProviderInterface provider;

        public static IBuildProviderInterface BuildProvider
        {
            get
            {
                // The default is created on the first read only if nothing was assigned. Setting
                // null through the setter makes the next read create a new DefaultBuildProvider.
                if (provider == null)
                {
                    provider = new DefaultBuildProvider();
                }

                return RequestBuildProvider.provider;
            }

            set
            { 
                provider = value; 
            }

        }
    }

    class DefaultBuildProvider : IBuildProviderInterface
    {
        public RequestBuild GetRequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper)
        {
            return new RequestBuild(parent, wrapper, new RequestBuildLogicProvider());
        }

        public bool IsProprtyRichEditable(string propertyType)
        {
            // Every property type gets false here, whatever string is passed.
            return false;
        }

        public void GetPropertyFromUser(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue)
        {
            // Both out values are null, so the caller receives no property value from this
            // provider.
            internalValue = displayValue = null;
        }
    }

    class BuildReqDataWrapper
    {
        /// <summary>
        /// RepoURL and DefintionID read through Wrapper on every access. If Wrapper is set to null,
        /// both throw NullReferenceException.
        /// </summary>
        public String RepoURL { get { return Wrapper.RepositoryURL; } }

        public String DefintionID { get { return Wrapper.Id; } }

        public BuildDefinitionWrapper Wrapper { get; set; }

        public bool PersonalBuild { get; set; }

        public List<BuildPropertyData> NewModifiedProperties { get; set; }

        public List<BuildPropertyData> RemovedProperties { get; set; }

        public BuildReqDataWrapper(BuildDefinitionWrapper wrapper)
        {
            Wrapper = wrapper;
        }
    }
}
