/*
 * Turns stored plan favorites back into live objects. The favorite's type id selects a PlanType,
 * and the other stored fields go into a new PlanWrapper. Any type id outside TYPE_IDS gives null,
 * so a double click on such a favorite does nothing. No icon or drag object is ever supplied.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.process.ui.favorites;

namespace com.ibm.team.plans.teamartifact
{
    /// <summary>
    /// Resolves plan favorites (the type ids PlanWrapper.GetWrapperData writes) back to a
    /// PlanWrapper; double click opens the plan in the web UI. Other type ids yield null.
    /// </summary>
    public class PlanFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        /// <summary>
        /// Lists the four type ids that GetWrapperObject maps to a plan type.
        /// </summary>
        internal static readonly string[] TYPE_IDS =
        {
            PlanWrapper.PLAN_CURRENT, PlanWrapper.PLAN_DEFAULT, PlanWrapper.PLAN_BACKLOG, PlanWrapper.PLAN_RELEASE
        };

        public Uri GetIconUri(WrapperData wrapperData)
        {
            return null;
        }

        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            PlanType type;
            // The mapping is current to CURR_PLAN, default to PLAN, backlog to PRODUCT_BACKLOG,
            // and release to RELEASE_PLAN.
            switch (wrapperData.TypeId)
            {
                case PlanWrapper.PLAN_CURRENT:
                    type = PlanType.CURR_PLAN;
                    break;
                case PlanWrapper.PLAN_DEFAULT:
                    type = PlanType.PLAN;
                    break;
                case PlanWrapper.PLAN_BACKLOG:
                    type = PlanType.PRODUCT_BACKLOG;
                    break;
                case PlanWrapper.PLAN_RELEASE:
                    type = PlanType.RELEASE_PLAN;
                    break;
                default:
                    return null;
            }
            return new PlanWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, type, wrapperData.OwiningPA);
        }

        /// <summary>
        /// Plan favorites cannot be dragged.
        /// </summary>
        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            return null;
        }

        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            // Goes through GetWrapperObject, so only the four plan type ids reach OpenPlan.
            PlanWrapper plan = GetWrapperObject(wrapperData) as PlanWrapper;
            if (plan != null)
            {
                PlansTeamArtifactsContributions.OpenPlan(plan);
            }
        }

        public void UpdateTreeItems(List<TreeItem> tList)
        {
        }
    }
}
