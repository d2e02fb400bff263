namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Specifies that sorting should be applied to the returned results.
	/// 
	/// <para>
	/// Specify the id of the attribute to use as the sort field, for example
	///      &quot;priority&quot;.
	///      </para>
	///      <para>
	/// Specify whether the sort should be ascending "asc: true" or descending
	///      "asc: false".
	/// </para>
	/// </summary>
	public class SortCriteria {
		/// <summary>
		/// Ascending sorting constant.
		/// </summary>
		public const bool ASCENDING = true; //$NON-NLS-1$
		/// <summary>
		/// Descending sorting constant.
		/// </summary>
		public const bool DESCENDING = false; //$NON-NLS-1$
		private readonly bool ascending;
		private readonly string attributeIdentifier;
		/// <summary>
		/// Returns the attribute identifier.
		/// </summary>
		/// <returns>attribute identifier</returns>
		public string AttributeIdentifier {
			get { return attributeIdentifier; }
		}

		/// <summary>
		/// Returns the sorting state.
		/// </summary>
		/// <returns>asc</returns>
		public bool IsAscending {
			get { return ascending; }
		}

		/// <summary>
		/// Constructs a new sort criteria.
		/// </summary>
		/// <param name="attributeIdentifier">attribute identifier</param>
		/// <param name="ascending">true if ascending, false if descending</param>
		public SortCriteria(string attributeIdentifier, bool ascending) {
			this.attributeIdentifier = attributeIdentifier;
			this.ascending = ascending;
		}


		/// <summary>
		/// Returns if objects are the same.
		/// </summary>
		/// <param name="obj">Object (SortCriteria) to compare</param>
		/// <returns>is equal</returns>
		public override bool Equals(object obj) {
			if (obj == this) {
				return true;
			}
			if (!(obj is SortCriteria)) {
				return false;
			}
			SortCriteria criteria = (SortCriteria)obj;
			// Equality needs both the same attribute identifier and the same direction, matching
			// the hash below.
			return criteria.attributeIdentifier == attributeIdentifier && criteria.ascending == ascending;
		}

		/// <summary>
		/// Returns hashcode.
		/// </summary>
		/// <returns>hashcode</returns>
		public override int GetHashCode() {
			// A null identifier hashes to zero so criteria without an attribute can still be
			// hashed.
			int identifierHash = attributeIdentifier != null ? attributeIdentifier.GetHashCode() : 0;
			return identifierHash ^ ascending.GetHashCode();
		}

	}
}
