/*
 * REST value object for a baseline: id, comment, name and item id strings, a creation date held as
 * a long, and embedded ScmComponent and ScmContributor objects rather than handles.
 * ScmComponentOperationDescription uses it for its baseline, its backup baseline and its removed
 * baselines.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmBaseline : Value
    {

        [DataMember(Name="id", Order=1)]
        public string Id
        {
            get;
            set;
        }


        [DataMember(Name="comment", Order=2)]
        public string Comment
        {
            get;
            set;
        }


        [DataMember(Name="component", Order=3)]
        public ScmComponent Component
        {
            get;
            set;
        }


        /// <summary>
        /// A long number, not a date type; this type does not set its epoch or unit.
        /// </summary>
        [DataMember(Name="creationDate", Order=4)]
        public long CreationDate
        {
            get;
            set;
        }


        [DataMember(Name="creator", Order=5)]
        public ScmContributor Creator
        {
            get;
            set;
        }


        [DataMember(Name="itemId", Order=6)]
        public string ItemId
        {
            get;
            set;
        }


        [DataMember(Name="name", Order=7)]
        public string Name
        {
            get;
            set;
        }

    }

}
