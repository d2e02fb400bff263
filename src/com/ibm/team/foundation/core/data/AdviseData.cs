namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Base class for all advises.
    /// </summary>
    public abstract class AdviseData
    {
        /// <summary>
        /// Gets the repository url.
        /// </summary>
        public abstract string RepositoryURL {
            // Each subclass supplies this. Its form is not checked.
            get;
        }
    }
}
