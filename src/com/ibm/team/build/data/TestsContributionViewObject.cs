using System.Collections.Generic;
using com.ibm.team.build.client.wrappers.tests;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// The JUnit results the tests tab shows: the result's test components.
    /// </summary>
    public sealed class TestsContributionViewObject
    {
        public TestsContributionViewObject(List<JUnitTestComponentWrapper> componentWrappers)
        {
            ComponentWrappers = componentWrappers ?? new List<JUnitTestComponentWrapper>();
        }

        public List<JUnitTestComponentWrapper> ComponentWrappers { get; private set; }

        /// <summary>Whether any component has a failing or erring test.</summary>
        public bool HasErrorItems()
        {
            foreach (JUnitTestComponentWrapper component in ComponentWrappers)
            {
                if (component.ErrorCount > 0 || component.FailureCount > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
