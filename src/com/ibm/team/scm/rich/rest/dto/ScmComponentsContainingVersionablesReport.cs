/*
 * Report pairing per-versionable entries with an array of ScmComponent2 objects; the entries name
 * components only by item id, while the Components array holds the component objects separately
 * from those ids.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentsContainingVersionablesReport : Value
    {

        [DataMember(Name="versionableReports", Order=1)]
        public ScmComponentsContainingVersionable[] VersionableReports
        {
            get;
            set;
        }


        [DataMember(Name="components", Order=2)]
        public ScmComponent2[] Components
        {
            get;
            set;
        }

    }

}
