using System;
using System.Reflection.Emit;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.util;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.editors.query
{
#pragma warning disable 1591

    /// <summary>
    /// Input to query editor. Input tells editor about namespace and editor data
    /// </summary>
    public class QueryItemEditorInput
    {
        //
        // The ITeamRepository and QueryOwner used by this QueryEditor
        //
        public ITeamRepository Repository { get; private set; }
        /// <summary>
        /// Null when an existing query is opened by id, until UpdateAfterSave supplies an owner.
        /// </summary>
        public OwnerEditorInput Owner { get; private set; }
        /// <summary>
        /// Null for a query not yet saved; UpdateAfterSave sets it from the saved item.
        /// </summary>
        public string QueryItemId { get; private set; }
        public string ResultType { get; private set; }
        public IScmQueryRunner QueryRunner { get; private set; }

        /// <summary>
        /// Constructor invoked to create new queries
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="resultType"></param>
        public QueryItemEditorInput(ITeamRepository repository, OwnerEditorInput owner,
            IScmQueryRunner queryRunner, string resultType)
        {
            this.Repository = repository;
            this.Owner = owner;
            // A null id marks the query as new.
            this.QueryItemId = null;
            this.QueryRunner = queryRunner;
            this.ResultType = resultType;
        }

        /// <summary>
        /// Constructor used to open existing queries
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="resultType"></param>
        public QueryItemEditorInput(ITeamRepository repository, string itemId, 
            IScmQueryRunner queryRunner, string resultType)
        {
            this.Repository = repository;
            // The owner is unknown until the stored query is loaded and saved, so it starts null
            // here.
            this.Owner = null;
            this.QueryItemId = itemId;
            this.QueryRunner = queryRunner;
            this.ResultType = resultType;
        }

        public void UpdateAfterSave(ScmQueryItem queryItem, OwnerEditorInput newOwner)
        {
            this.QueryItemId = queryItem.ItemId;
            // The owner is replaced only if unset or if the saved owner has a different item id,
            // so an equal owner keeps its existing object; newOwner must not be null when Owner is
            // set.
            if (Owner == null || ! Owner.ItemId.Equals(newOwner.ItemId))
            {
                Owner = newOwner;
            }
        }
    }

#pragma warning restore 1591

}
