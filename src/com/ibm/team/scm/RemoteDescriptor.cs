/*
 * Value object with two strings, a repository root and a repository URI; neither is parsed or
 * checked as a URI in this type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class RemoteDescriptor : Value {

        [DataMember(Name="repoRoot", Order=1)]
        public string RepoRoot
        {
            get;
            set;
        }


        [DataMember(Name="repoURI", Order=2)]
        public string RepoURI
        {
            get;
            set;
        }

    }

}
