using System.Collections.Generic;
namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Class containing warnings and errors for an operation.
    /// </summary>
    public abstract class OperationData : AdviseData
    {
        private readonly List<SubOperationData> advises;

        /// <summary>
        /// Gets the severity of the operation.
        /// </summary>
        public abstract Severity Severity { get; }

        /// <summary>
        /// Gets the full title of operation.
        /// </summary>
        public abstract string OperationTitle { get; }

        protected OperationData() : base() {
            // Holds the sub-operations in the order they were added.
            advises = new List<SubOperationData>(1);
        }

        /// <summary>
        /// Adds an advise.
        /// </summary>
        /// <param name="subOperation"> advise to add</param>
        public void AddAdvise(SubOperationData subOperation) {
            // Null is ignored, so HasAdvises counts only real entries.
            if (subOperation != null) {
                advises.Add(subOperation);
            }
        }

        /// <summary>
        /// Remove all advises.
        /// </summary>
        public void ClearAdvises() {
            advises.Clear();
        }

        /// <summary>
        /// Gets if the operation has advises.
        /// </summary>
        public bool HasAdvises
        {
            get {
              return advises.Count > 0;
            }
        }

        /// <summary>
        /// The suboperations.
        /// </summary>
        public SubOperationData[] SubOperations
        {
            // Returns a copy each time, so changing the array does not change this operation.
            get { return advises.ToArray(); }
        }
    }
}
