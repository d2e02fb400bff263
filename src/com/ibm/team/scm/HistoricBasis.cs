/*
 * Groups a baseline handle, a delivering contributor handle, a workspace handle and a component
 * handle with a delivery date string, an index and two flags, as one serializable item. It is both
 * a SimpleItem and an IHistoricBasisHandle, so an instance can be passed where the handle
 * interface is expected. Its members are written in their Order values, after the base type's
 * members.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class HistoricBasis : SimpleItem, IHistoricBasisHandle
    {

        [DataMember(Name="basis", Order=1)]
        public IBaselineHandle Basis
        {
            get;
            set;
        }


        [DataMember(Name="deliveredBy", Order=2)]
        public IContributorHandle DeliveredBy
        {
            get;
            set;
        }


        /// <summary>
        /// Kept as a string, so no date parsing or validation happens when it is read or written.
        /// </summary>
        [DataMember(Name="deliveryDate", Order=3)]
        public string DeliveryDate
        {
            get;
            set;
        }


        [DataMember(Name="index", Order=4)]
        public long Index
        {
            get;
            set;
        }


        [DataMember(Name="workspace", Order=5)]
        public IWorkspaceHandle Workspace
        {
            get;
            set;
        }


        [DataMember(Name="component", Order=6)]
        public IComponentHandle Component
        {
            get;
            set;
        }


        [DataMember(Name="latestRemoved", Order=7)]
        public bool LatestRemoved
        {
            get;
            set;
        }


        [DataMember(Name="replace", Order=8)]
        public bool Replace
        {
            get;
            set;
        }

    }

}
