/*
 * Lists the children of one compile package within a build result: nested CompilePackage items
 * under subPackages and CompileSource items under sources. The children are full objects, while
 * the parent package and the result are only handles.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompilePackageChildrenDTO : Virtual
    {

        [DataMember(Name = "buildResult", Order = 1)]
        public IBuildResultHandle BuildResult { get; set; }

        
        [DataMember(Name = "package", Order = 2)]
        public ICompilePackageHandle Package { get; set; }

        
        [DataMember(Name = "subPackages", Order = 3)]
        public CompilePackage[] SubPackages { get; set; }

        
        [DataMember(Name = "sources", Order = 4)]
        public CompileSource[] Sources { get; set; }
    }
}
