using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.contributionloader
{
    /// <summary>
    /// What a package start calls to have the menu contributions of the other parts (the
    /// MenuContributionExtensions, e.g. the work item menus on change sets) created and registered.
    /// The name says which package asked; the extensions are loaded once, whichever asks first.
    /// </summary>
    public class MenuContributionsInitializer
    {
        private readonly string name;

        public MenuContributionsInitializer(string name)
        {
            this.name = name;
        }

        public IList<MenuContributionExtension> GetMenuContributions()
        {
            IList<MenuContributionExtension> loaded = MenuContributionLoader.LoadExtensions();
            RTCTrace.Msg(TraceLevel.Info, name + ": " + loaded.Count + " menu contributions loaded");
            return loaded;
        }
    }
}
