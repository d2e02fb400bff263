using System.Collections.Generic;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Select Clause for a query.
	/// 
	/// <para>
	/// Specifies the columns to be returned for matching work items.</para>
	/// </summary>
	public class SelectClause {
		private readonly List<string> columns;

		/// <summary>
		/// Default constructor for a new select clause.
		/// </summary>
		/// <See cref="List{String}"/>
		public SelectClause() {
			columns = new List<string>();
		}

		/// <summary>
		/// Returns the list of columns.
		/// </summary>
		/// <returns>columns</returns>
		/// <See cref="List{String}"/>
		public List<string> Columns {
			get { return columns; }
		}

		/// <summary>
		/// Checks if columns is not empty.
		/// </summary>
		/// <returns>true if not empty, false otherwise</returns>
		/// <See cref="List{String}"/>
		/// <See cref="List{String}.Count"/>
		public bool HasColumns() {
			return columns.Count > 0;
		}

		/// <summary>
		/// Adds a column to the list of columns.
		/// </summary>
		/// <param name="identifier">the column, e.g. &quot;workItem.shortTitle&quot;</param>
		/// <See cref="List{String}"/>
		public void AddColumn(string identifier) {
			columns.Add(identifier);
		}

		/// <summary>
		/// Removes a column from the list of columns.
		/// </summary>
		/// <param name="identifier">the column, e.g. &quot;workItem.shortTitle&quot;</param>
		/// <See cref="List{String}"/>
		public void RemoveColumn(string identifier) {
			columns.Remove(identifier);
		}

	}
}
