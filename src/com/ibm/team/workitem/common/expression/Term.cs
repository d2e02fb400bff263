using System.Collections.Generic;
using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Term expression, collection of multiple terms and expressions.
	/// </summary>
	public class Term : Expression {
		private readonly List<Expression> expressions = new List<Expression>();
		private JSONObject conditions;

		/// <summary>
		/// Constructs a new term expression will with an AND operator and an empty collection of expressions.
		/// </summary>
		public Term() : this(Operator.AND) { }

		/// <summary>
		/// Constructs a new term expression with a given operator and an empty collection of expressions.
		/// </summary>
		/// <param name="termOperator">term operator to use</param>
		/// <see cref="Operator"/>
		public Term(Operator termOperator) : this(termOperator, null) { }

		/// <summary>
		/// Constructs a new term expression with a given operator and a collection of expressions.
		/// </summary>
		/// <param name="termOperator">term operator to use</param>
		/// <param name="expressions">expressions to evaluate</param>
		/// <see cref="Operator"/>
		/// <see cref="Expression"/>
		public Term(Operator termOperator, List<Expression> expressions) {
			TermOperator = termOperator;
			if (expressions != null) {
				this.expressions.AddRange(expressions);
			}
		}

		/// <summary>
		/// Returns the operator inside the term.
		/// </summary>
		/// <seealso cref="Operator"/>
		/// <returns>operator</returns>
		public Operator TermOperator { get; set; }

		/// <summary>
		/// Returns the list of expressions inside this term expression.
		/// </summary>
		/// <seealso cref="List{Expression}"/>
		/// <returns>expressions</returns>
		public List<Expression> Expressions {
			get { return expressions; }
		}

		/// <summary>
		/// Adds a expression to the term expression.
		/// </summary>
		/// <param name="expression">expression to add</param>
		/// <seealso cref="List{Expression}"/>
		public void AddExpression(Expression expression) {
			expressions.Add(expression);
		}

		/// <summary>
		/// Removes a expression from the term expression.
		/// </summary>
		/// <param name="expression">expression to remove</param>
		/// <seealso cref="List{Expression}"/>
		public void RemoveExpression(Expression expression) {
			expressions.Remove(expression);
		}

		/// <summary>
		/// Returns the conditions as a JSON object.
		/// </summary>
		/// <returns>conditions as a JSON object</returns>
		/// <see cref="JSONObject"/>
		public override JSONObject GetConditions() {
			JSONArray attributeExpressions = new JSONArray();
			JSONArray similarityExpressions = new JSONArray();
			JSONArray termExpressions = new JSONArray();
			// Each child is sorted into the array for its kind; any other expression kind, such as
			// a raw expression, is left out.
			if (expressions != null && expressions.Count > 0) {
				foreach (Expression expression in expressions) {
					if (expression is AttributeExpression) {
						attributeExpressions.Add(expression.GetConditions());
					}
					if (expression is SimilarityExpression) {
						similarityExpressions.Add(expression.GetConditions());
					}
					if (expression is Term) {
						termExpressions.Add(expression.GetConditions());
					}
				}
			}

			conditions = new JSONObject();
			conditions.Put("attributeExpressions", attributeExpressions);
			conditions.Put("termExpressions", termExpressions);
			conditions.Put("similarityExpressions", similarityExpressions);
			// Any operator other than AND is written as "OR".
			conditions.Put(OPERATOR, TermOperator == Operator.AND ? "AND" : "OR");
			return conditions;
		}
	}
}
