/*
 * Builds query expression trees and statements for work item queries, either from query DTOs or
 * from fixed attribute ids and operators for common searches such as current work or pending
 * approvals. Leaf conditions are AttributeExpression objects, Term nodes combine them with AND or
 * OR, and a Statement wraps a root expression with a select clause and optional sort criteria. The
 * DTO path runs from CreateStatement through CreateTermExpression, which recurses into nested
 * terms, to CreateAttributeExpression, which resolves variables through AttributeVariableFactory.
 * IsFullTextExpression and GetProjectArea walk a finished tree depth first, from the Statement
 * through its Terms down to the attribute leaves.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.common.expression.variables;
using com.ibm.team.workitem.query.rest.dto;


namespace com.ibm.team.workitem.client.util
{
    public class QueryUtils
    {
        /// <summary>
        /// Copies the attribute and operator ids and the id of each value, and turns each variable
        /// DTO into a factory variable carrying its arguments; null or empty value and variable
        /// arrays give empty lists, not null.
        /// </summary>
        public static AttributeExpression CreateAttributeExpression(AttributeExpressionDTO attributeExpressionDTO)
        {
            string attributeId = attributeExpressionDTO.Attribute.Id;
            string operatorId = attributeExpressionDTO.Operator.Id;
            List<string> valueList = new List<String>();
            if (attributeExpressionDTO.Values != null && attributeExpressionDTO.Values.Length > 0)
            {
                for (int iIndex = 0; iIndex < attributeExpressionDTO.Values.Length; iIndex++)
                {
                    valueList.Add(attributeExpressionDTO.Values[iIndex].Id);
                }
            }
            List<AttributeVariable> variables = new List<AttributeVariable>();
            if (attributeExpressionDTO.Variables != null && attributeExpressionDTO.Variables.Length > 0)
            {
                for (int iIndex = 0; iIndex < attributeExpressionDTO.Variables.Length; iIndex++)
                {
                    AttributeVariable attributeVariable =
                        AttributeVariableFactory.DefaultInstance.GetVariable(attributeExpressionDTO.Variables[iIndex].Id);
                    attributeVariable.SetArguments(attributeExpressionDTO.Variables[iIndex].Arguments);
                    // A parameter name is applied only when the DTO has a non-empty one.
                    if (!String.IsNullOrEmpty(attributeExpressionDTO.Variables[iIndex].Name))
                    {
                        attributeVariable.SetParameterName(attributeExpressionDTO.Variables[iIndex].Name);
                    }
                    variables.Add(attributeVariable);
                }
            }

            return new AttributeExpression(attributeId, operatorId, valueList, variables);
        }

        public static Term CreateTermExpression(TermDTO termDTO)
        {
            // A null DTO gives an empty Term rather than null, so a nested missing term still
            // yields a node.
            if (termDTO == null)
            {
                return new Term();
            }

            // Only the exact string "AND" selects AND; any other value, such as "and", maps to OR.
            Operator lOperator = termDTO.Operator.Equals("AND") ? Operator.AND : Operator.OR;

            List<Expression> expressionList = new List<Expression>();

            // All attribute leaves are added before any child terms, so the resulting list order
            // is attributes first, then nested terms.
            if (termDTO.AttributeExpressions != null && termDTO.AttributeExpressions.Length > 0)
            {
                foreach (AttributeExpressionDTO attributeExpressionDTO in termDTO.AttributeExpressions)
                {
                    AttributeExpression attributeExpression = CreateAttributeExpression(attributeExpressionDTO);
                    expressionList.Add(attributeExpression);
                }
            }


            if (termDTO.TermExpressions != null && termDTO.TermExpressions.Length > 0)
            {
                foreach (TermDTO childTermDTO in termDTO.TermExpressions)
                {
                    // Recursion follows the DTO nesting to any depth, and a null child becomes an
                    // empty Term through the check at the top.
                    Term childTermExpression = CreateTermExpression(childTermDTO);
                    expressionList.Add(childTermExpression);
                }
            }

            return new Term(lOperator, expressionList);
        }

        /// <summary>
        /// Combines a similarity match on the given work item with a project area condition under
        /// AND, and returns null when no work item id is given.
        /// </summary>
        public static Term CreateFindDuplicatesExpression(string workItemId, string projectAreaId){
		    if(workItemId != null){		    	
			    Operator lOperator = Operator.AND;
			    List<Expression> expressionList = new List<Expression>();
			    SimilarityExpression similarityExpresion = new SimilarityExpression(workItemId);
			    expressionList.Add(similarityExpresion);
			    AttributeExpression attributeExpression = new AttributeExpression("projectArea", "is", new List<string>(){projectAreaId});
			    expressionList.Add(attributeExpression);		    	
			    return new Term(lOperator, expressionList);
		    }else{
			    return null;
		    }
	    }

        public static Statement CreateStatement(EditableQueryDTO editableQueryDTO)
        {
            // A null Expression on the DTO becomes an empty Term through CreateTermExpression.
            Term term = CreateTermExpression(editableQueryDTO.Expression);               

            SelectClause selectClause = CreateSelectClause(editableQueryDTO.Columns);

            Statement statement;
            // Without sort entries the two-argument Statement constructor is used instead of
            // passing an empty list.
            if (editableQueryDTO.Sorting != null && editableQueryDTO.Sorting.Length > 0)
            {
                List<SortCriteria> sortCriteriaList = new List<SortCriteria>();
                foreach (SortOrderDTO sortOrderDTO in editableQueryDTO.Sorting)
                {
                    sortCriteriaList.Add(CreateSortCriteria(sortOrderDTO));
                }
                statement = new Statement(term, selectClause, sortCriteriaList);
            }
            else
            {
                statement = new Statement(term, selectClause);
            }
            return statement;
        }

        /// <summary>
        /// The JSON holds empty attribute, term and similarity arrays joined by AND, i.e. a query
        /// with no conditions, and no columns or sorting are given.
        /// </summary>
        public static Statement CreateEmptyStatement()
        {
            JSONObject expressionJson = new JSONObject();
            expressionJson.Put("attributeExpressions", new JSONArray());
            expressionJson.Put("termExpressions", new JSONArray());
            expressionJson.Put("similarityExpressions", new JSONArray());
            expressionJson.Put("operator", "AND");

            return CreateStatement(expressionJson, null, null, null);
        }
	
	    /// <summary>
	    /// The JSON is wrapped as a RawExpression as given; null or empty columns give an empty
	    /// select clause, and the sort list stays null when there are no sort columns.
	    /// </summary>
	    public static Statement CreateStatement(JSONObject jsonExpression, string[] resultColumns, string[] sortColumns, bool[] sortDirection){
		    SelectClause sSelect = new SelectClause();
		    if (resultColumns != null && resultColumns.Length>0){
			    foreach(string item in resultColumns){
				    sSelect.AddColumn(item);
			    }
		    }
		
		    List<SortCriteria> mlist = null;
		    if (sortColumns != null && sortColumns.Length >0) {
			    mlist = new List<SortCriteria>(sortColumns.Length);			
			    // Directions are used only when there is exactly one per column; otherwise every
			    // column gets true. E.g. 3 columns with 2 directions all get true.
			    bool boolflag = sortDirection != null && sortDirection.Length == sortColumns.Length;
			    for (int i = 0; i < sortColumns.Length; i++) {
				    mlist.Add(new SortCriteria(sortColumns[i],boolflag ? sortDirection[i] : true));
			    }
		    }		
		    return new Statement(new RawExpression(jsonExpression),sSelect,mlist);		
	    }

        public static SelectClause CreateSelectClause(AttributeDTO[] columns){
		    SelectClause select = new SelectClause();
		    if(columns != null && columns.Length >0){
			    foreach(AttributeDTO attributeDTO in columns){
				    select.AddColumn(attributeDTO.Id);
			    }			
		    }		    
		    return select;
	    }
	
	    public static SortCriteria CreateSortCriteria(SortOrderDTO sortOrderDTO){
		    return new SortCriteria(sortOrderDTO.Id,sortOrderDTO.Ascending);
	    }
	

        /// <summary>
        /// The "all contains" pair built here is the form that IsFullTextExpression recognises.
        /// </summary>
        public static Expression CreateFullTextExpression(string searchText){
		    List<String> values = new List<string>(){searchText};
		    return new AttributeExpression("all", "contains", values);
	    }
	
	    public static Expression CreateMatchingIdExpression(String workIemId){		
		    List<string> values = new List<string>(){workIemId};
		    return new AttributeExpression("id", "is", values);
	    }
	
	    public static Expression CreateMatchingIterationIdExpression(String iterationId){
		    List<string> values = new List<string>(){iterationId};
		    return new AttributeExpression("target", "is", values);
	    }
	
	    /// <summary>
	    /// The operation is passed through, e.g. "is" for current work and "is not" for future
	    /// work.
	    /// </summary>
	    public static Expression CreateMatchingCurrentIterationExpression(String operation){
		    AttributeVariable currenttargetVariable = AttributeVariableFactory.DefaultInstance.GetVariable(
				"current milestone");	
		    List<AttributeVariable> variables = new List<AttributeVariable>(1);
		    variables.Add(currenttargetVariable);		    
		    return new AttributeExpression("target",operation, variables);			    
	    }

        public static Expression CreateMatchingOwnerIdExpression(String ownerId)
        {
            List<string> values = new List<string>() { ownerId };
            return new AttributeExpression("owner", "is",
                    values);
        }
    
        public static Expression CreateMatchingCurrentUserExpression(String operation)
        {
            AttributeVariable currentUserVariable = AttributeVariableFactory.DefaultInstance.GetVariable(
                "currentUser");
            List<AttributeVariable> variables = new List<AttributeVariable>(1);
            variables.Add(currentUserVariable);
            return new AttributeExpression("owner",operation, variables);
        }
        
        /// <summary>
        /// Uses the fixed "pending by" operator.
        /// </summary>
        public static Expression CreatePendingByCurrentUserExpression(String operation){
    	    AttributeVariable currentUserVariable = AttributeVariableFactory.DefaultInstance.GetVariable(
				"currentUser");
	        List<AttributeVariable> variables = new List<AttributeVariable>(1);
		    variables.Add(currentUserVariable);
		    return new AttributeExpression("internalApprovals", "pending by",
				    variables);
	    }
        
        /// <summary>
        /// Matches on the pending approval state identifier through the fixed "is" operator.
        /// </summary>
        public static Expression CreatePendingSubmittedByCurrentUserExpression(String operation){
		    AttributeVariable currentUserVariable = AttributeVariableFactory.DefaultInstance.GetVariable(
                "currentUser");
		    List<String> states = new List<string>(1);
	        states.Add("com.ibm.team.workitem.approvalState.pending");
		    return new AttributeExpression("internalApprovals/stateIdentifier", "is",
				    states);
	    }

        /// <summary>
        /// Returns an open-status condition only when resolved items are to be left out; with
        /// includeResolved true it returns null, meaning no state condition.
        /// </summary>
        public static Expression CreateStateExpression(Boolean includeResolved)
        {
            if (!includeResolved)
            {
                AttributeVariable status = new StatusVariable(Group.OPEN);
                List<AttributeVariable> values = new List<AttributeVariable> { status };
                return new AttributeExpression("internalState", "is", values);
            }
            return null;
        }

        /// <summary>
        /// Null when no project area is given, so callers can leave the condition out.
        /// </summary>
        public static Expression CreateProjectAreaExpression(ProjectAreaWorkingCopy projectArea)
        {
            if (projectArea != null)
            {
                List<String> values = new List<string>() { projectArea.DTO.ItemId };
                return new AttributeExpression("projectArea", "is", values);
            }
            return null;
        }

        /// <summary>
        /// Null for a null or empty team area id.
        /// </summary>
        public static Expression CreateTeamAreaExpression(string teamAreaId)
        {
            if (!string.IsNullOrEmpty(teamAreaId))
            {
                List<String> values = new List<string>() { teamAreaId };
                return new AttributeExpression("teamArea", "is", values);
            }
            return null;
        }
        
        /// <summary>
        /// Matches any of the listed ids (OR) within the project area (AND). A null project area
        /// makes CreateProjectAreaExpression return null, and that null is placed in the AND list
        /// as it is.
        /// </summary>
        public static Statement CreateMatchingWorkItemsExpression(List<String> workItemIds, ProjectAreaWorkingCopy projectArea){		    
            Expression projectAreaTermExpression = CreateProjectAreaExpression(projectArea);		    
            List<Expression> workItemExpressions = new List<Expression>();
            foreach(String workItemId in workItemIds){
                Expression workItemIdExpression = CreateMatchingIdExpression(workItemId);
                if(workItemIdExpression != null){
                    workItemExpressions.Add(workItemIdExpression);
            	}
            }		
            // E.g. ids "12" and "34" give OR(id is 12, id is 34), which then sits beside the
            // project area condition.
            Term idsTerm = new Term(Operator.OR, workItemExpressions);
		
            List<Expression> expressions = new List<Expression>(){idsTerm,projectAreaTermExpression};
            Term mainTerm = new Term(Operator.AND, expressions);
            return new Statement(mainTerm, new SelectClause());
	    }

        /// <summary>
        /// Unwraps a Statement, checks each Term child until one matches, and matches a leaf whose
        /// attribute is "all" with operator "contains". E.g. AND(owner is X, OR(all contains
        /// "foo")) gives true.
        /// </summary>
        public static bool IsFullTextExpression(Expression expression)
        {
            if (expression is Statement) {
			    return IsFullTextExpression(((Statement)expression).Expression);
		    }
		
		    if (expression is Term) {
			    List<Expression> subExpressions = ((Term)expression).Expressions;
			    if (subExpressions != null && subExpressions.Count > 0) {					
				    foreach(Expression subExpression in subExpressions){
					    if(IsFullTextExpression(subExpression)){
						    return true;
					    }
				    }
			    }					
		    }
		
		    if (expression is AttributeExpression) {
			    AttributeExpression attributeExpression = (AttributeExpression)expression;
			    if ("all".Equals(attributeExpression.AttributeId) && 
					    "contains".Equals(attributeExpression.Operation)){
				    return true;
			    }
		    }		
		    return false;
	    }
	
	    /// <summary>
	    /// Resulting shape is AND(target is current milestone, AND(open status, owner is current
	    /// user)).
	    /// </summary>
	    public static Statement CreateCurrentWorkExpression(){
		    Expression statusExpression = CreateStateExpression(false);
		    Expression currentUserExpression = CreateMatchingCurrentUserExpression("is");
		    Expression currentIterationExpression = CreateMatchingCurrentIterationExpression("is");
		    List<Expression> expressionsList = new List<Expression>(){statusExpression,currentUserExpression};
		    Term stateUserTerm = new Term(Operator.AND,expressionsList);
		
		    expressionsList = new List<Expression>(){currentIterationExpression,stateUserTerm};
		    Term termExpression = new Term(Operator.AND ,expressionsList);
		    return new Statement(termExpression, new SelectClause());
	    }
	
	    /// <summary>
	    /// Same shape as current work, but the iteration condition uses "is not".
	    /// </summary>
	    public static Statement CreateFutureWorkExpression(){
		    Expression statusExpression = CreateStateExpression(false);
		    Expression currentUserExpression = CreateMatchingCurrentUserExpression("is");
		    Expression currentIterationExpression = CreateMatchingCurrentIterationExpression("is not");
		    List<Expression> expressionsList = new List<Expression>(){statusExpression,currentUserExpression};
		    Term stateUserTerm = new Term(Operator.AND,expressionsList);
		
		    expressionsList = new List<Expression>(){currentIterationExpression,stateUserTerm};
		    Term termExpression = new Term(Operator.AND ,expressionsList);
		    return new Statement(termExpression, new SelectClause());
	    }
	
	    /// <summary>
	    /// Wraps the single pending-by-current-user condition in an AND term.
	    /// </summary>
	    public static Statement CreatePendingApprovalsExpression(){
		    Expression pendingApprovalUserExpression = CreatePendingByCurrentUserExpression("is");	
		    List<Expression> expressionsList = new List<Expression>(){pendingApprovalUserExpression};
		    return new Statement(new Term(Operator.AND,expressionsList), new SelectClause());
	    }
	
	    /// <summary>
	    /// Combines owner is current user with the pending approval state condition under AND.
	    /// </summary>
	    public static Statement CreatePendingRequestsforUserExpression(){
		    Expression currentUserExpression = CreateMatchingCurrentUserExpression("is");
		    Expression pendingRequestExpresssionsubmit = CreatePendingSubmittedByCurrentUserExpression("is");

		    List<Expression> expressionsList = new List<Expression>(){currentUserExpression,pendingRequestExpresssionsubmit};
		    return new Statement(new Term(Operator.AND,expressionsList), new SelectClause());
	    }

        /// <summary>
        /// Prefers the first connected project area and falls back to the first of all project
        /// areas in the repository; throws InvalidOperationException when neither list has one.
        /// </summary>
        public static ProjectAreaWorkingCopy FindSomeProjectArea(ITeamRepository repository)
        {
		    List<ProjectAreaWorkingCopy> list=
                com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance().GetConnectedProjectAreas(true);
		    if(list!=null && list.Count > 0)
			    return list[0];
		    list =com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance().GetAllProjectAreas(repository,null);
		    if(list!=null && list.Count > 0)
			    return list[0];
		    throw new System.InvalidOperationException(WorkItemClientResources.NoProjectAreasFound);
	    }

        /// <summary>
        /// Finds the first "projectArea" leaf depth first. The found flag tells a located leaf
        /// apart from a plain null result, because the lookup by id may itself return null.
        /// </summary>
        public static ProjectAreaWorkingCopy GetProjectArea(Expression expression, ITeamRepository repository, out bool found, IProgressMonitor monitor)
        {
            found = false;
               
            if (expression is Statement) {
			    return GetProjectArea(((Statement)expression).Expression, repository, out found,monitor);
		    }
		
		    if (expression is Term) {
			    List<Expression> subExpressions = ((Term)expression).Expressions;
			    if (subExpressions != null && subExpressions.Count > 0) {				
				    foreach(Expression subExpression in subExpressions){
					    // Each recursive call resets found, so the loop stops at the first child
					    // that located a leaf; if none did, found stays false and null is returned
					    // below.
					    ProjectAreaWorkingCopy returnVal=GetProjectArea(subExpression, repository, out found,monitor);
					    if(found)
						    return returnVal;
				    }
			    }					
		    }
		
		    if (expression is AttributeExpression) {
			    AttributeExpression attributeExpression = (AttributeExpression)expression;
			    if (attributeExpression.AttributeId == "projectArea"){	
	   
				    // Only the first value is looked up, even when the condition lists several
				    // project areas.
				    String projectAreaId = attributeExpression.Values[0];
				    
				    ProjectAreaWorkingCopy proj = com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance().GetProjectAreaByUUID(repository, projectAreaId, monitor);
				    found = true;
				    return proj;
			    }
		    }
		
		    return null;
	    }

        /// <summary>
        /// Same as CreateAttributeExpression but from plain parameters; unlike it, no parameter
        /// names are set on the variables.
        /// </summary>
        public static AttributeExpression CreateAttributeExpressionForParameters(string attributeId, string operatorId, List<string> valueList, List<VariableDTO> variableList)
        {
            List<AttributeVariable> variables = new List<AttributeVariable>();

            if (variableList != null && variableList.Count > 0)
            {
                foreach(VariableDTO variableDTO in variableList)
                {
                    AttributeVariable attributeVariable = AttributeVariableFactory.DefaultInstance.GetVariable(variableDTO.Id);
                    attributeVariable.SetArguments(variableDTO.Arguments);
                    variables.Add(attributeVariable);
                }
            }

            return new AttributeExpression(attributeId, operatorId, valueList, variables);
	    }

        /// <summary>
        /// Produces one JSON entry per parameter id, each holding that expression's GetConditions
        /// result.
        /// </summary>
        public static JSONObject CreatejsonParameterValues(Dictionary<string, AttributeExpression> parameterExpressions)
        {
            JSONObject jsonParameterValues = new JSONObject();

            Dictionary<string, AttributeExpression>.KeyCollection keyColl = parameterExpressions.Keys;
            foreach(string parameterId in keyColl)
            {
                jsonParameterValues.Put(parameterId, parameterExpressions[parameterId].GetConditions());
            }
        
            return jsonParameterValues;
	    }

    }
}
