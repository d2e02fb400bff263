using System;
using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Statement used by Queries.
	/// </summary>
	public class Statement : Expression {
		private readonly Expression expression;
		private readonly SelectClause selectClause;
		private readonly List<SortCriteria> sortCriteria;
		private JSONObject conditions;

		/// <summary>
		/// Returns the expression, which defines the conditions of a Query.
		/// </summary>
		/// <returns>expression</returns>
		public Expression Expression {
			get { return expression; }
		}

		/// <summary>
		/// Returns the select clause to define the columns of the query results.
		/// </summary>
		/// <returns>select clause</returns>
		public SelectClause SelectClause {
			get { return selectClause; }
		}

		/// <summary>
		/// Returns the sort criteria list to sort the query results by.
		/// </summary>
		/// <returns>list with sort criteria</returns>
		public List<SortCriteria> SortCriteria {
			get { return sortCriteria; }
		}

		/// <summary>
		/// Constructs a statement using the specified expression and select clause.
		/// </summary>
		/// <param name="expression">expression for the filter, which indicates, which work items to return</param>
		/// <param name="selectClause">select clause for the list of columns</param>
		public Statement(Expression expression, SelectClause selectClause) : this(expression, selectClause, null) { }

		/// <summary>
		/// Constructs a statement using the specified expression, select clause and sort criteria.
		/// </summary>
		/// <param name="expression">expression for the filter, which indicates, which work items to return</param>
		/// <param name="selectClause">select clause for the list of columns</param>
		/// <param name="sortCriteria">sort criteria for sorting the returned work items</param>
		public Statement(Expression expression, SelectClause selectClause, List<SortCriteria> sortCriteria) {

			// A statement may not wrap another statement; its conditions come from a plain
			// expression only.
			if (expression is Statement) {
				throw new ArgumentException(WorkItemCommonResources.ExpressionShouldNotBeAnInstanceOfStatement, "expression"); //$NON-NLS-1$
			}
			this.expression = expression;
			this.selectClause = selectClause;
			// A null sort list is replaced by an empty one, so HasSortCriteria never meets null.
			this.sortCriteria = sortCriteria == null ? new List<SortCriteria>() : sortCriteria;
			SetConditions();
		}

		/// <summary>
		/// If the sort criteria hold at least one sort criteria.
		/// </summary>
		/// <returns>true if the sort criteria are not empty, false otherwise</returns>
		/// <see cref="List{SortCriteria}"/>
		/// <see cref="List{SortCriteria}.Count"/>
		public bool HasSortCriteria() {
			return sortCriteria.Count > 0;
		}

		/// <summary>
		/// Returns the conditions as a JSON object.
		/// </summary>
		/// <returns>JSON object with conditions</returns>
		/// <see cref="JSONObject"/>
		public override JSONObject GetConditions() {
			return conditions;
		}

		/// <summary>
		/// Private method to set the conditions as JSON objects.
		/// </summary>
		private void SetConditions() {
			if (expression is Statement) {
				throw new ArgumentException(WorkItemCommonResources.ExpressionShouldNotBeAnInstanceOfStatement);
			}
			// The conditions are copied from the expression once; a later change to a Term is not
			// picked up, and a null expression throws here.
			conditions = expression.GetConditions();
		}
	}
}
