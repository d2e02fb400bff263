using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.contributionloader
{
    /// <summary>
    /// Creates the MenuContributionExtensions of an assembly and registers each with the menu
    /// contribution registry for its element type. An assembly is loaded once; a contribution
    /// whose constructor fails is traced and skipped.
    /// </summary>
    public static class MenuContributionLoader
    {
        private static readonly object loadLock = new object();
        private static readonly HashSet<Assembly> loadedAssemblies = new HashSet<Assembly>();

        /// <summary>
        /// Loads the extensions of the assembly that holds the client's parts.
        /// </summary>
        public static IList<MenuContributionExtension> LoadExtensions()
        {
            return LoadExtensions(typeof(MenuContributionExtension).Assembly, MenuContributionRegistry.INSTANCE);
        }

        public static IList<MenuContributionExtension> LoadExtensions(Assembly assembly, MenuContributionRegistry registry)
        {
            List<MenuContributionExtension> loaded = new List<MenuContributionExtension>();
            lock (loadLock)
            {
                if (!loadedAssemblies.Add(assembly))
                {
                    return loaded;
                }
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract || !typeof(MenuContributionExtension).IsAssignableFrom(type)
                        || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    {
                        continue;
                    }
                    try
                    {
                        MenuContributionExtension extension = (MenuContributionExtension)Activator.CreateInstance(type, true);
                        registry.AddContextMenuContribution(extension.ViewElementType, extension);
                        loaded.Add(extension);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Menu contribution " + type.FullName + " could not be loaded: " + e);
                    }
                }
            }
            return loaded;
        }
    }
}
