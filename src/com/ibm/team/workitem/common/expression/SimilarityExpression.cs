using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Finds similar items, as based on the content of a work item.
	/// 
	/// <para>
	/// attribute workItem.itemId = &quot;65&quot;
	/// </para>
	/// </summary>
	public class SimilarityExpression : Expression {
		private readonly string workItem_ItemId;

		/// <summary>
		/// Ctreates a new default similarity expression..
		/// </summary>
		public SimilarityExpression() : this(null) { }

		/// <summary>
		/// Creates a new similarity expression with the specified items id.
		/// </summary>
		/// <param name="workItem_ItemId">Id of a work item, e.g. &quot;32&quot;</param>
		public SimilarityExpression(string workItem_ItemId) {
			this.workItem_ItemId = workItem_ItemId;
			// The condition holds only the item id; with the default constructor that id is null.
			SetCondition();
		}
		/// <summary>
		/// Returns the item id of the work item.
		/// </summary>
		/// <returns>Item id of the work item</returns>
		public string WorkItem_ItemId {
			get { return workItem_ItemId; }
		}
		private void SetCondition() {
			condition = new JSONObject();
			condition.Put(ITEM_ID, WorkItem_ItemId);
		}
		/// <summary>
		/// Returns the JSON object.
		/// </summary>
		/// <returns>the condition</returns>
		public override JSONObject GetConditions() {
			return condition;
		}

		private JSONObject condition;
	}
}
