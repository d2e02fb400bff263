/*
 * Holds a component id, an optional component name and a list of baselines, and turns them into a
 * criteria string. Each constructor copies the component's id and name from its source. It wraps
 * each incoming baseline, either a full BaselineDTO or just an item id, in a BaselineData.
 * asCriteriaString then writes the component id followed by one baseline id per line.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.rich.rest.dto;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.searchdata
{
    public class ComponentAndBaselineFilter
    {
        public string ComponentName;
        public string ComponentItemId;
        /// <summary>
        /// Starts empty rather than null, and constructors replace it only for non-empty input.
        /// Callers and asCriteriaString can therefore read Length without a null check.
        /// </summary>
        public BaselineData[] Baselines = new BaselineData[0];

        public ComponentAndBaselineFilter(string componentItemId, string componentName)
        {
            this.ComponentName = componentName;
            ComponentItemId = componentItemId;
        }

        /// <summary>
        /// The filter carries no component name, so ComponentName is set to the empty string.
        /// BaselineData entries made from bare ids have a null Baseline.
        /// </summary>
        public ComponentAndBaselineFilter(ScmComponentFilter filter)
        {
            ComponentName = string.Empty;
            ComponentItemId = filter.ComponentItemId;

            if (filter.BaselineItemIds != null && filter.BaselineItemIds.Length != 0)
            {
                Baselines = new BaselineData[filter.BaselineItemIds.Length];
                int i = 0;
                foreach (string baselineItemId in filter.BaselineItemIds)
                {
                    Baselines[i++] = new BaselineData(baselineItemId);
                }
            }
        }

        /// <summary>
        /// Keeps each DTO, so the BaselineData entries carry the full baseline as well as its id.
        /// </summary>
        public ComponentAndBaselineFilter(ScmComponent2 component, BaselineDTO[] baselines)
        {
            ComponentName = component.Name;
            ComponentItemId = component.ItemId;

            if (baselines != null && baselines.Length != 0)
            {
                Baselines = new BaselineData[baselines.Length];
                int i = 0;
                foreach (BaselineDTO baseline in baselines)
                {
                    Baselines[i++] = new BaselineData(baseline);
                }
            }
        }

        /// <summary>
        /// Takes the DTO held by each dialog entry, in the collection's enumeration order.
        /// </summary>
        public ComponentAndBaselineFilter(ComponentData component, ICollection<BaselineListDialogData> baselines)
        {
            ComponentName = component.Name;
            ComponentItemId = component.ItemID;

            if (baselines != null && baselines.Count != 0)
            {
                Baselines = new BaselineData[baselines.Count];
                int i = 0;
                foreach (BaselineListDialogData baseline in baselines)
                {
                    Baselines[i++] = new BaselineData(baseline.Baseline);
                }
            }
        }

        /// <summary>
        /// For example, ComponentItemId "C1" with baselines "B1" and "B2" gives
        /// "Component:C1\nB1\nB2". With no baselines the result is just "Component:C1".
        /// </summary>
        public string asCriteriaString()
        {
            string critiera = "Component:";
            critiera += ComponentItemId;

            if (Baselines.Length != 0)
            {
                int i = 0;
                foreach (BaselineData baseline in Baselines)
                {
                    // The foreach variable is not used; the element is read through the running
                    // index i, which walks the same order.
                    critiera += "\n" + Baselines[i++].ItemId;
                }
            }

            return critiera;
        }
    }

    /// <summary>
    /// Pairs a baseline item id with its DTO. The DTO is null when only the id was known.
    /// </summary>
    public class BaselineData
    {
        public readonly string ItemId;
        public BaselineDTO Baseline;

        public BaselineData(BaselineDTO baseline)
        {
            this.ItemId = baseline.ItemId;
            this.Baseline = baseline;
        }
        public BaselineData(string baselineId)
        {
            this.ItemId = baselineId;
            this.Baseline = null;
        }
    }
}
