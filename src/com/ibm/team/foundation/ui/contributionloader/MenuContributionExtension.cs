using System;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.foundation.ui.contributionloader
{
    /// <summary>
    /// A menu contribution that MenuContributionLoader finds by itself: a non-abstract subclass
    /// with a parameterless constructor is created once and registered for the element type it
    /// names. Some subclasses only use their constructor to subscribe to events.
    /// </summary>
    public abstract class MenuContributionExtension : MenuContribution
    {
        protected MenuContributionExtension(Type viewElementType)
        {
            ViewElementType = viewElementType;
        }

        /// <summary>
        /// The type of the selected elements this contribution is asked for.
        /// </summary>
        public Type ViewElementType { get; private set; }
    }
}
