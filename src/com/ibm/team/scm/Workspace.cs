/*
 * Item describing a workspace record: an owner handle, flow entries, current flows and component
 * flows, name and description, a Stream flag, a long time value, custom context, normalized name,
 * properties and a read-permission mode. Implementing IWorkspaceHandle lets it fill the Workspace
 * field of HistoricBasis or any other slot typed by that interface. Its twelve members serialize
 * in their Order values after the base item's members.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class Workspace : SimpleItem, IWorkspaceHandle
    {

        [DataMember(Name="owner", Order=1)]
        public IAuditableHandle Owner
        {
            get;
            set;
        }


        [DataMember(Name="flows", Order=2)]
        public FlowEntry[] Flows
        {
            get;
            set;
        }


        [DataMember(Name="name", Order=3)]
        public string Name
        {
            get;
            set;
        }


        [DataMember(Name="stream", Order=4)]
        public bool Stream
        {
            get;
            set;
        }


        [DataMember(Name="description", Order=5)]
        public string Description
        {
            get;
            set;
        }


        [DataMember(Name="currentFlows", Order=6)]
        public CurrentFlows CurrentFlows
        {
            get;
            set;
        }


        [DataMember(Name="currentComponentFlows", Order=7)]
        public ComponentFlow[] CurrentComponentFlows
        {
            get;
            set;
        }


        /// <summary>
        /// Raw 64-bit number; this type does not fix its unit.
        /// </summary>
        [DataMember(Name="time", Order=8)]
        public long Time
        {
            get;
            set;
        }


        [DataMember(Name="customContext", Order=9)]
        public string CustomContext
        {
            get;
            set;
        }


        /// <summary>
        /// Set independently of Name; nothing here keeps the two in step.
        /// </summary>
        [DataMember(Name="normalizedName", Order=10)]
        public string NormalizedName
        {
            get;
            set;
        }


        [DataMember(Name="properties", Order=11)]
        public Property[] Properties
        {
            get;
            set;
        }


        [DataMember(Name="readPermissionMode", Order=12)]
        public int ReadPermissionMode
        {
            get;
            set;
        }

    }

}
