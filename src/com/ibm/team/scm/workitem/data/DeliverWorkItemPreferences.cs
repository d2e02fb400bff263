namespace com.ibm.team.scm.workitem.data
{
    /// <summary>
    /// Preferences for delivery work item handling.
    /// </summary>
    public sealed class DeliverWorkItemPreferences
    {
        /// <summary>
        /// Read-only after construction, so a preferences object can be handed to a delivery
        /// without later changes affecting it.
        /// </summary>
        public readonly bool AskForWorkItems;

        /// <summary>
        /// Init DeliverWorkItemPreferences.
        /// </summary>
        public DeliverWorkItemPreferences(bool askForWorkItems)
        {
            this.AskForWorkItems = askForWorkItems;
        }
    }
}
