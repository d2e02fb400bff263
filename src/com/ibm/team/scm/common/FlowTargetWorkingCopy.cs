/*
 * Describes one flow target: its repository URI, item id, name, whether it is a stream, six
 * flow-direction flags, and the component item ids the flow is limited to. The flags are plain
 * stored values set by a constructor or setter, with no rules linking them. DisplayName is built
 * fresh on each read from Name and from whether the scoped component list is empty.
 */
using System.Collections.Generic;
using com.ibm.team.scm.common.resources;

namespace com.ibm.team.scm.common
{
    public class FlowTargetWorkingCopy
    {
        /// <summary>
        /// Created empty with the object and never replaced, so ScopedComponentItemIds is never
        /// null; callers add to this list directly, and that changes what DisplayName returns.
        /// </summary>
        private List<string> scopedComponentIds = new List<string>();
        private string name;
        private string displayName;

        private bool incomingFlow;
        private bool outgoingFlow;
        private bool defaultIncomingFlow;
        private bool defaultOutgoingFlow;
        private bool currentIncomingFlow;
        private bool currentOutgoingFlow;

        public string RepositoryUri { get; set; }
        public string ItemId { get; set; }
        public bool IsStream { get; set; }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string DisplayName
        {
            get 
            {
                // Recomputed on every read, so the field only ever holds the last result; this
                // first assignment is overwritten by the formatted value below.
                this.displayName = this.Name;
                string tag = string.Empty;
                // A non-empty scoped list supplies the SCOPED_FLOW tag as argument {1}; with no
                // scoped components the tag is an empty string.
                if (this.ScopedComponentItemIds.Count > 0)
                {
                    tag = ScmCommonResources.SCOPED_FLOW;
                }
                this.displayName = string.Format(ScmCommonResources.FLOW_TARGET_DISPLAY_NAME, this.Name, tag);
                return this.displayName;
            }
            
        }

        public bool IncomingFlow
        {
            get { return this.incomingFlow; }
            set { this.incomingFlow = value; }
        }

        public bool OutgoingFlow
        {
            get { return this.outgoingFlow; }
            set { this.outgoingFlow = value; }
        }

        public bool DefaultIncomingFlow
        {
            get { return this.defaultIncomingFlow; }
            set { this.defaultIncomingFlow = value; }
        }

        public bool DefaultOutgoingFlow
        {
            get { return this.defaultOutgoingFlow; }
            set { this.defaultOutgoingFlow = value; }
        }

        public bool CurrentIncomingFlow
        {
            get { return this.currentIncomingFlow; }
            set { this.currentIncomingFlow = value; }
        }

        public bool CurrentOutgoingFlow
        {
            get { return this.currentOutgoingFlow; }
            set { this.currentOutgoingFlow = value; }
        }

        public List<string> ScopedComponentItemIds
        {
            get { return this.scopedComponentIds; }
        }

        public FlowTargetWorkingCopy(
            string repositoryUri,
            string itemId,
            string name,
            bool isIncoming,
            bool isOutgoing,
            bool isDefaultIncoming,
            bool isDefaultOutgoing,
            bool isCurrentIncoming,
            bool isCurrentOutgoing)
        {
            this.RepositoryUri = repositoryUri;
            this.ItemId = itemId;
            this.Name = name;
            this.IncomingFlow = isIncoming;
            this.OutgoingFlow = isOutgoing;
            this.DefaultIncomingFlow = isDefaultIncoming;
            this.DefaultOutgoingFlow = isDefaultOutgoing;
            this.CurrentIncomingFlow = isCurrentIncoming;
            this.CurrentOutgoingFlow = isCurrentOutgoing;
        }

        /// <summary>
        /// Leaves Name null and the scoped list empty, allows flow in both directions, and marks
        /// the target as neither default nor current in either direction.
        /// </summary>
        public FlowTargetWorkingCopy(string repositoryUri, string itemId)
        {
            this.RepositoryUri = repositoryUri;
            this.ItemId = itemId;
            this.IncomingFlow = true;
            this.OutgoingFlow = true;
            this.DefaultIncomingFlow = false;
            this.DefaultOutgoingFlow = false;
            this.CurrentIncomingFlow = false;
            this.CurrentOutgoingFlow = false;
        }

    }
}
