/*
 * Adds a category to a status and uses it when rendering the status as text.
 */
namespace com.ibm.team.foundation.core.status {
    using System;
    using com.ibm.team.foundation.core.resources;

    public class CategoryStatus : Status {

        private string category;

        /// <summary>
        /// Set only by the constructors, so it never changes after creation.
        /// </summary>
        public string Category {
            get { return this.category; }
            private set { this.category = value; }
        }

        public CategoryStatus(Severity severity, string category, string message, Exception exception)
            : base(severity, message, exception) {
            this.Category = category;
        }

        public CategoryStatus(Severity severity, string category, string message)
            : this(severity, category, message, null) {
        }

        /// <summary>
        /// Fills the localized Category_Status format with the severity text, the category, the
        /// message and the exception text, or the literal "null" when no exception was given.
        /// </summary>
        public override string ToString() {
            return String.Format(
                    CoreResources.Category_Status,
                    new Object[] {
                            Status.ToString(this.Severity),
                                    this.category,
                                    this.Message,
                                    this.Exception != null ? this.Exception.ToString() : "null"
                    });
        }
    }
}
