using System;
using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.common.expression.variables;

namespace com.ibm.team.workitem.common.expression
{
	/// <summary>
	/// Represents a single attribute expression.
	/// 
	/// <para>
	/// Attribute expressions always refer to a specific attribute of a work item
	/// for a particular operator and value. Attribute expressions may be
	/// combined in Terms to produce additional logic for matching work items.</para>
	/// </summary>
	public class AttributeExpression : Expression
	{
		private readonly string attributeIdentifier;
		private readonly string operation;
		private readonly List<String> values;
		private readonly List<AttributeVariable> variables;
		private JSONObject condition;

		/// <summary>
		/// Creates a new unary attribute expression with the specified attribute
		/// identifier and operator.
		/// </summary>
		/// <param name="attributeIdentifier">the attribute identifier, such as &quot;workItem.shortTitle&quot;</param>
		/// <param name="operation">the operation, such as AttributeOperations.OPERATOR_EXISTS</param>
		/// <seealso cref="AttributeOperations"/>
		public AttributeExpression(string attributeIdentifier, string operation) : this(attributeIdentifier, operation, null, null) { }

		/// <summary>
		/// Creates a new expression with the specified attribute identifier,
		/// operator and value(s).
		/// </summary>
		/// <param name="attributeIdentifier">the attribute identifier, such as &quot;workItem.shortTitle&quot;</param>
		/// <param name="operation">the operation, such as AttributeOperations.OPERATOR_EQ</param>
		/// <param name="values">the list of constant values</param>
		/// <seealso cref="List{String}"/>
		public AttributeExpression(string attributeIdentifier, string operation, List<String> values) : this(attributeIdentifier, operation, values, null) { }

		/// <summary>
		/// Creates a new expression with the specified attribute identifier,
		/// operator and value(s).
		/// </summary>
		/// <param name="attributeIdentifier">the attribute identifier, such as &quot;workItem.shortTitle&quot;</param>
		/// <param name="operation">the operation, such as AttributeOperations.OPERATOR_EQ</param>
		/// <param name="variables">the list of variables</param>
		/// <seealso cref="AttributeVariable"/>
		/// <seealso cref="AttributeOperations"/>
		public AttributeExpression(string attributeIdentifier, string operation, List<AttributeVariable> variables) : this(attributeIdentifier, operation, null, variables) { }

		/// <summary>
		/// Creates a new expression with the specified attribute identifier,
		/// operator and value(s).
		/// </summary>
		/// <param name="attributeIdentifier">the attribute identifier, such as &quot;workItem.shortTitle&quot;</param>
		/// <param name="operation">the operation, such as AttributeOperations.OPERATOR_EQ</param>
		/// <param name="values">the list of constant values</param>
		/// <param name="variables">the list of variables</param>
		/// <seealso cref="AttributeVariable"/>
		/// <seealso cref="AttributeOperations"/>
		public AttributeExpression(string attributeIdentifier, string operation, List<string> values, List<AttributeVariable> variables)
		{
			this.attributeIdentifier = attributeIdentifier;
			this.operation = operation;
			this.values = values;
			this.variables = variables;
			SetConditions();
		}

		public string AttributeId
		{
			get { return attributeIdentifier; }
		}

		public string Operation
		{
			get { return operation; }
		}

		public List<string> Values
		{
			get { return values; }
		}

		public List<AttributeVariable> Variables
		{
			get { return variables; }
		}
		
		private void SetConditions()
		{
			JSONArray jsonValues = new JSONArray();
			// Null or empty values and variables both serialize as empty JSON arrays, never as
			// missing keys.
			if (Values != null && Values.Count > 0)
			{
				foreach (string val in Values)
				{
					jsonValues.Add(val);
				}
			}

			JSONArray jsonVariables = new JSONArray();
			if (Variables != null && Variables.Count > 0)
			{
				foreach (AttributeVariable var in Variables)
				{
					jsonVariables.Add(var.AttributeVariableJSONObject);
				}
			}

			condition = new JSONObject();
			condition.Put("attributeId", AttributeId);
			condition.Put(OPERATOR, Operation);
			condition.Put("values", jsonValues);
			condition.Put("variables", jsonVariables);
		}

		/// <summary>
		/// Get JSONOObject.
		/// </summary>
		/// <returns>JSONOObject JSONOObject</returns>
		public override JSONObject GetConditions()
		{
			return condition;
		}
	}
}
