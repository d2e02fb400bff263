/*
 * Wraps a plan, iteration or development line as a tree node that the UI can show and bookmark.
 * The constructors check the repository URL and item ID, and the seven-argument one also records
 * the owning iteration. GetPlanType turns a server plan-type ID into a PlanType. GetTypeId turns
 * that enum back into one of the short type strings used in GetWrapperData. AddChild builds the
 * tree, and WebURI joins the repository URL, a fixed resource prefix and the item ID.
 */
using com.ibm.team.foundation.core.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.plans.client.wrappers
{
    /// <summary>
    /// This enum defines the potential types or categories of Plan
    /// </summary>
    public enum PlanType
    {
        /// <summary>
        /// IsPlan treats four of these values as plans, while DEVELOPMENT_LINE and ITERATION act as
        /// containers that hold plans.
        /// </summary>
        DEVELOPMENT_LINE, ITERATION, CURR_PLAN, RELEASE_PLAN, PRODUCT_BACKLOG, PLAN
    };

    /// <summary>
    /// This class implements the abstraction layer over the data transfer object plan item part
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Can't reduce coupling and keep coding standards")]
    public class PlanWrapper : Wrapper
    {
        /// <summary>
        /// GetTypeId puts these short IDs into WrapperData.TypeId, so changing one changes what
        /// stored wrapper data refers to.
        /// </summary>
        public const string PLAN_CURRENT = "currentplan";
        public const string PLAN_DEFAULT = "defaultplan";
        public const string PLAN_BACKLOG = "backlogplan";
        public const string PLAN_RELEASE = "releaseplan";

        private readonly string repositoryURL;

        public PlanWrapper(string repositoryURL, string label, string itemID, PlanType type, string owningPaId)
        {
            // Only the URL and the item ID are checked, and both reject null or empty, while label
            // and project area may be null.
            Wrapper.AssertNotNullOrEmpty("Repository should not be null", repositoryURL);
            Wrapper.AssertNotNullOrEmpty("ItemID should not be null", itemID);
            this.repositoryURL = repositoryURL;
            Label = label;
            ItemID = itemID;
            Type = type;
            ProjectAreaID = owningPaId;
            // This must run after Type is assigned, because IsPlan reads Type, so only real plans
            // are marked as supporting favorites.
            SupportsFavorites = IsPlan;
        }

        /// <summary>
        /// Chains to the basic constructor first, so the same checks and favorites flag apply
        /// before the owner iteration and web URI are stored.
        /// </summary>
        public PlanWrapper(string repositoryURL, string label, string itemID, PlanType type, string owningPaId,
            string ownerIterId, string webURI) : this(repositoryURL, label, itemID, type, owningPaId)
        {
            OwnerIterationID = ownerIterId;
            this.webURI = webURI;
        }

        public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                RepoURL = RepositoryURL,
                Name = Label,
                TypeId = GetTypeId(),
                OwiningPA = ProjectAreaID,
                ItemId = ItemID
            };
        }

        private string GetTypeId()
        {
            switch (Type)
            {
                case PlanType.CURR_PLAN:
                    return PLAN_CURRENT;
                case PlanType.PLAN:
                    return PLAN_DEFAULT;
                case PlanType.PRODUCT_BACKLOG:
                    return PLAN_BACKLOG;
                case PlanType.RELEASE_PLAN:
                    return PLAN_RELEASE;
                // DEVELOPMENT_LINE and ITERATION also reach this branch, so their wrapper data
                // reports "defaultplan".
                default:
                    return PLAN_DEFAULT;
            }
        }

        /// Data from plan transfer object
        public string Label { get; private set; }
        public string ItemID { get; private set; }
        public PlanType Type { get; private set; }
        public string ProjectAreaID { get; private set; }
        public string OwningProcessAreaID { get; set; }
        public string OwnerIterationID { get; private set; }
        /// <summary>
        /// Stays null until the first AddChild call, so a wrapper with no children costs no list.
        /// </summary>
        private List<PlanWrapper> children;
        private string webURI;

        private const string URI_PREFIX = "resource/itemOid/com.ibm.team.apt.IterationPlanRecord/";
        /* Types from TeamPlanningType enum which we need to observe
         * in the exception cases which we must handle separately */
        private const string PRODUCT_BACKLOG = "com.ibm.team.apt.plantype.product.backlog";
        private const string DEFAULT_PLAN = "com.ibm.team.apt.plantype.default";
        private const string PRJ_RELEASE_PLAN = "com.ibm.team.apt.plantype.release.project";
        private const string RELEASE_PLAN = "com.ibm.team.apt.plantype.release";

        public void AddChild(PlanWrapper child)
        {
            if (children == null)
            {
                children = new List<PlanWrapper>(1);
            }
            children.Add(child);
        }

        /// <summary>
        /// Returns the internal list itself, or null when no child was ever added, so callers
        /// should test HasChildren first.
        /// </summary>
        public List<PlanWrapper> GetChildren()
        {
            return children;
        }

        public bool HasChildren
        {
            get { return children != null && children.Count > 0; }
        }

        public bool IsPlan
        {
            get
            {
                return Type == PlanType.PLAN
                       || Type == PlanType.CURR_PLAN
                       || Type == PlanType.RELEASE_PLAN
                       || Type == PlanType.PRODUCT_BACKLOG;
            }
        }

        public bool IsDevLine
        {
            get { return Type == PlanType.DEVELOPMENT_LINE; }
        }

        public bool IsIteration
        {
            get { return Type == PlanType.ITERATION; }
        }

        /// <summary>
        /// With repository URL R and no trailing slash, the result is R + "/" + URI_PREFIX +
        /// ItemID. If R already ends in "/", no second slash is added.
        /// </summary>
        public string WebURI
        {
            get 
            {
                if (repositoryURL.EndsWith("/")) 
                {
                    return String.Format("{0}{1}", repositoryURL, GetWebUri());
                }
                return String.Format("{0}/{1}", repositoryURL, GetWebUri());
            }
        }

        private Object GetWebUri()
        {
            return String.Format("{0}{1}", URI_PREFIX, ItemID);
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        /// <summary>
        /// Takes provided plan type and returns a PlanType to represent it
        /// </summary>
        /// <param name="planTypeId">the plan type ID from TeamPlanningType which needs to be interpreted</param>
        /// <returns>the PlanType which matches the supplied planTypeId</returns>
        public static PlanType GetPlanType(String planTypeId)
        {
            // Equals is called on the constant, so a null planTypeId is safe and falls through to
            // PLAN. DEFAULT_PLAN and any unknown ID also give PLAN, and CURR_PLAN is never
            // produced here.
            if (PRODUCT_BACKLOG.Equals(planTypeId))
            {
                return PlanType.PRODUCT_BACKLOG;
            }
            else if (PRJ_RELEASE_PLAN.Equals(planTypeId) || RELEASE_PLAN.Equals(planTypeId))
            {
                return PlanType.RELEASE_PLAN;
            }
            // ordinary plans without more specific type don't need special handling
            return PlanType.PLAN;
        }
    }
}
