/*
 * Item holding a cancel flag, a creation time kept as a string, a message text, and integer state
 * and result codes whose meanings this type does not define. It implements
 * IRepositoryProgressMonitorHandle, so it fits where the handle form is expected.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class RepositoryProgressMonitor : SimpleItem, IRepositoryProgressMonitorHandle
    {

        /// <summary>
        /// Only a stored flag; setting it stops nothing by itself.
        /// </summary>
        [DataMember(Name="isCancelled", Order=1)]
        public bool IsCancelled
        {
            get;
            set;
        }


        [DataMember(Name="created", Order=2)]
        public string Created
        {
            get;
            set;
        }


        [DataMember(Name="message", Order=3)]
        public string Message
        {
            get;
            set;
        }


        [DataMember(Name="state", Order=4)]
        public int State
        {
            get;
            set;
        }


        [DataMember(Name="result", Order=5)]
        public int Result
        {
            get;
            set;
        }

    }

}
